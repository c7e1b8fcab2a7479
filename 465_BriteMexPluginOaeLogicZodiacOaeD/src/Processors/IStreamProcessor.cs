/*
 * Contract for an object that is fed streamed frames through ProcessFrame and exposes a period,
 * two memory signals, a stopwatch and a settable reject level.
 */
using NorsaVel.SignalProcessing.Signals;
using System.Diagnostics;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public interface IStreamProcessor
    {
        void ProcessFrame(double[] now);
        int Period_n { get; }
        MemorySignal Signal1 { get; }
        MemorySignal Signal2 { get; }

        Stopwatch Timer { get; }
        double RejectLevel_dB { get; set; }
    }
}
