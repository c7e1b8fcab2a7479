/*
 * Sends the flash address before the DDR address, the reverse of PROGFLASHFROMDDR, followed by the
 * hex length.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class READFLASHTODDR_Command : AckReplyCommand
    {
        public READFLASHTODDR_Command(string flashAddress, string ddrAddress, int length) :
            base("READFLASHTODDR", flashAddress, ddrAddress, FwConvert.ToFwHexString(length))
        {
            // Assigned after the base constructor has run, so this wait is the one kept.
            TimeToWaitForReply = 5000;
        }
    }
}
