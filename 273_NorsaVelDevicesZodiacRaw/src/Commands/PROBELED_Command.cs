/*
 * Sends PROBELED with the probe type, then the same colour mask as BOXLED: r=1, g=2, b=4, wg=8.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class PROBELED_Command : AckReplyCommand
    {
        public PROBELED_Command(string probetype, bool r, bool g, bool b, bool wg = false)
            : base("PROBELED", probetype,
                ((r ? 1 : 0) | (g ? 1 : 0) << 1 | (b ? 1 : 0) << 2 | (wg ? 1 : 0) << 3).ToString())
        {
        }
    }
}
