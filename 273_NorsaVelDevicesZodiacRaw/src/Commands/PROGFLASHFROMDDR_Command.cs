/*
 * Sends PROGFLASHFROMDDR with the DDR address, the flash address, and the length converted by
 * FwConvert.ToFwHexString.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class PROGFLASHFROMDDR_Command : AckReplyCommand
    {
        public PROGFLASHFROMDDR_Command(string ddrAddress, string flashAddress, int length) :
            base("PROGFLASHFROMDDR", ddrAddress, flashAddress, FwConvert.ToFwHexString(length))
        {
        }
    }
}
