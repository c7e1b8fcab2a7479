/*
 * Sends BOXLED with one decimal colour mask where r=1, g=2, b=4 and wg=8, so red plus blue sends
 * 5.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class BOXLED_Command : AckReplyCommand
    {
        public BOXLED_Command(bool r, bool g, bool b, bool wg = false)
            : base("BOXLED", ((r ? 1 : 0) | (g ? 1 : 0) << 1 | (b ? 1 : 0) << 2 | (wg ? 1 : 0) << 3).ToString())
        {
        }
    }
}
