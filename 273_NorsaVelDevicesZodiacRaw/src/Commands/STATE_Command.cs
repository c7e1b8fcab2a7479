/*
 * Sends STATE with the integer state written in decimal.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class STATE_Command : AckReplyCommand
    {
        public STATE_Command(int state)
            : base("STATE", state.ToString())
        {
        }
    }
}
