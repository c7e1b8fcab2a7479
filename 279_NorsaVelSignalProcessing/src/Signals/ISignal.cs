/*
 * Defines a signal as an amplitude looked up by sample index.
 */
namespace NorsaVel.SignalProcessing.Signals
{
    public interface ISignal
    {
        double Amplitude(long index);
    }
}
