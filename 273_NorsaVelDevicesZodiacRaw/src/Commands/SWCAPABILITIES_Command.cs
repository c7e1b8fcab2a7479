/*
 * Sends SWCAPABILITIES with no arguments, so the command name is the only text.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class SWCAPABILITIES_Command : AckReplyCommand
    {
        public SWCAPABILITIES_Command() : base("SWCAPABILITIES")
        {
        }
    }
}
