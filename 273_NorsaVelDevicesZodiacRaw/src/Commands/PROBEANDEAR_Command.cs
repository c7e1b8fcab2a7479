/*
 * Sends PROBEANDEAR with the probe type and ear strings passed through unchanged.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class PROBEANDEAR_Command : AckReplyCommand
    {
        public PROBEANDEAR_Command(string fwProbetype, string fwEar)
            : base("PROBEANDEAR", fwProbetype, fwEar)
        {
        }
    }
}
