/*
 * Sends SAVELEVELCALIB with the probe type string as its only argument.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    internal class SAVELEVELCALIB_Command : AckReplyCommand
    {
        public SAVELEVELCALIB_Command(string fwProbetype) : base("SAVELEVELCALIB", fwProbetype)
        {
        }
    }
}
