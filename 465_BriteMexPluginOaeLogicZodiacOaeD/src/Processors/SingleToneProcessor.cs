/*
 * Sets up a pure tone at one frequency on speaker 1 or 2 with no data handler.
 */
using NorsaVel.SignalProcessing.Signals;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class SingleToneProcessor : ProcessorBase<SpectrumResponse>, IStreamProcessor
    {
        public SingleToneProcessor(double samplerate, int period, double frequency, bool spk1, ProbeCalibrator probecal) : base(samplerate, period, probecal, null)
        {
            SetSignal(new PureToneSignal(frequency, Samplerate), period, spk1);
        }

        /// <summary>
        /// Frames are ignored and no handler was given, so no response is ever produced.
        /// </summary>
        public override void ProcessFrame(double[] now)
        {
            
        }
    }
}
