/*
 * Sends FWCAPABILITIES with the device type wrapped in double quotes as its only argument.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class FWCAPABILITIES_Command : AckReplyCommand
    {
        public FWCAPABILITIES_Command(string deviceType) : base("FWCAPABILITIES", string.Format("\"{0}\"",deviceType))
        {
        }
    }
}
