/*
 * Produces a periodic click stimulus whose period is split into four equal intervals, each
 * starting with the same short band-passed click. The first click is scaled by -0.95 and the other
 * three by one third, then by the polarity sign, so the four together sum to 0.05 of the click.
 * BandpassedClick builds the click by band-pass filtering a rectangular pulse at a higher sample
 * rate, halving back down, and applying a Hamming window.
 */
using System.Numerics;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;
using NorsaVel.SignalProcessing.Signals;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class TeOaeClickSignal : ISignal
    {
        public const double OneThird = 1d / 3d;
        public int Period { get; private set; }
        protected int Interval;
        protected readonly int Sign;

        protected readonly double[] Impulse;


        public TeOaeClickSignal(double length_s, int period, bool polarity)
        {
            Period = period;
            // Integer division; any remainder samples of the period carry no click.
            Interval = Period / 4;
            Sign = polarity ? 1 : -1;

            // Built at 24000 Hz, high-passed at 500 Hz and low-passed at 3000 Hz with the given
            // transition widths, and cut to 12 samples.
            Impulse = BandpassedClick(24000, 500.0, 500.0, 3000, 5000, 12, length_s);

            for (int i = 0; i < Impulse.Length; i++)
            {
                Logging.Instance.WriteVerbose("TeOaeClickSignal click[" + i + "] = " + Impulse[i]);
            }
        }



        public virtual double Amplitude(long index)
        {
            // Example: period 1024, interval 256, index 1300 gives local 276, interval 1, offset
            // 20; 20 is past the 12 click samples, so 0.
            var localIndex = index % Period;
            var interval_n = localIndex/Interval;
            var interval_i = localIndex%Interval;

            return interval_i < Impulse.Length ? Sign*(interval_n == 0 ? -0.95*Impulse[interval_i] : OneThird * Impulse[interval_i]) : 0;
        }

        public static double[] BandpassedClick(double samplerate, double f0, double f0l, double f1, double f1l, int outSamples_n, double length_s)
        {
            // Example: 384000/24000 = 16, so four halvings and a factor of 16, giving 384000 Hz.
            var sampleDownRate = Functions.Log2IntCeil((384000/samplerate).RoundToInt(System.MidpointRounding.AwayFromZero));
            var factor = Functions.Pow2(sampleDownRate);
            var sampleratet = factor * samplerate;
            // FFT length is the next power of two above ten click lengths; an 80 µs click gives
            // 307, so 512.
            var tmpSamples_n = Functions.Pow2(Functions.Log2IntCeil((sampleratet*length_s*10.0).RoundToInt(System.MidpointRounding.AwayFromZero)));




            var tmpSamples = outSamples_n * factor;
            var clickSamples_n = (sampleratet * length_s).RoundToInt(System.MidpointRounding.AwayFromZero);
            var tmp = new double[tmpSamples_n];
            // Example: 12 output samples times 16 is 192; an 80 µs click is 31 samples, starting
            // at 81, near the middle of those 192.
            var start = (0.5*(tmpSamples - clickSamples_n)).RoundToInt(System.MidpointRounding.AwayFromZero);

            for(var i = 0; i < clickSamples_n; i++)
            {
                tmp[start + i] = 1.0;
            }

            var freqResolution = sampleratet/tmpSamples_n;

            var fftNow = tmp.FFT(applyRaisedCosineTimeWindow: true);
            fftNow.HighPassFrequencies(f0 / freqResolution, f0l / freqResolution);
            fftNow.LowPassFrequencies(f1 / freqResolution, f1l / freqResolution);
            tmp = fftNow.FFTI(resultLength: tmp.Length);

            // Each pass halves the rate, returning to the requested sample rate after
            // sampleDownRate passes.
            for (var i = 0; i < sampleDownRate; i++)
            {
                tmp = tmp.DownSample2();
            }

            var timewindow = new HammingTimeWindow(outSamples_n);
            var output = new double[outSamples_n];
            for(var i = 0; i < output.Length; i++)
            {
                output[i] = tmp[i]*timewindow.Amplitude(i);
            }


            output.NormalizeMaxAmplitude();

            return output;
        }
    }
}
