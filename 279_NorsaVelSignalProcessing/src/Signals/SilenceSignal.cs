/*
 * Represents silence: every sample index yields an amplitude of zero.
 */
namespace NorsaVel.SignalProcessing.Signals
{
    public class SilenceSignal : ISignal
    {
        public double Amplitude(long index)
        {
            return 0.0;
        }
    }
}
