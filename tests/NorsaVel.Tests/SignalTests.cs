/*
 * Tests NorsaVel's numeric routines at 48 kHz. The signal classes are sampled through Amplitude(n)
 * and the resulting arrays go through Transform's FFT, FFTI and FFTMagnitude. They cover
 * deconvolution of a delayed log sweep, bin magnitudes of a transform whose length is not a power
 * of two, and forward and inverse round trips with the normalization on either side. The rest
 * check third-octave banding, doubling of the sample rate, and the inputs refused by
 * cross-correlation and the window factory.
 */
using System;
using System.Linq;
using System.Numerics;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.NumLib.ISOFrequencies;
using NorsaVel.SignalProcessing;
using NorsaVel.SignalProcessing.Signals;
using NUnit.Framework;

namespace NorsaVel.Tests
{
    [TestFixture]
    public class SignalTests
    {
        const double Samplerate = 48000;

        /// <summary>
        /// Array.IndexOf returns the first index that holds the maximum, so ties resolve to the
        /// earliest sample.
        /// </summary>
        static int IndexOfMax(double[] x)
        {
            return Array.IndexOf(x, x.Max());
        }

        [Test]
        public void LogSweepDeconvolutionFindsTheDelayOfAMadeUpSystem()
        {
            // As the OAE probe check does it: play a log sweep, divide the recorded spectrum by
            // the played one, band-limit, and transform back to the impulse response.
            const int period = 4096;
            var sweep = new MemorySignal(new LogSweepSignal(100.0, 12000.0, Samplerate, period, 50, 50), period);
            var recording = new double[period];
            for (int n = 0; n < period; n++)
            {
                // The recording is the sweep delayed by 20 samples and halved, so the impulse
                // response should peak at sample 20.
                recording[n] = 0.5 * sweep.Amplitude(n - 20);
            }
            // 48000 / 4096 ≈ 11.72 Hz per bin; dividing the filter corners by it turns hertz into
            // bin units, so 200 Hz is about bin 17.1.
            var fres = Samplerate / period;

            var x = sweep.Memory.FFT(false);
            var y = Transform.FFT(recording, false);
            var h = new Complex[x.Length];
            for (int i = 0; i < h.Length; i++)
            {
                // Dividing the recorded spectrum by the played one, bin by bin, leaves the
                // system's transfer function.
                h[i] = y[i] / x[i];
            }
            h.HighPassFrequencies(200.0 / fres, 100.0 / fres);
            h.LowPassFrequencies(10000.0 / fres, 1000.0 / fres);
            var impulse = Transform.FFTI(h, true, period);
            var gate = new GatedTimeWindow(Samplerate, 0, 0.1, 20, 5);
            for (int n = 0; n < impulse.Length; n++)
            {
                impulse[n] *= gate.Amplitude(n);
            }

            // The peak sits at the delay, and its height stays above 0.15 after filtering and
            // gating.
            Assert.AreEqual(20, IndexOfMax(impulse));
            Assert.That(impulse[20], Is.GreaterThan(0.15));
        }

        [Test]
        public void SpectrumOfTwoTonesOverAPrimeFactorPeriod()
        {
            // The DP-OAE frame length is a prime times 16 (StreamingControl), so the transform
            // takes the prime-factor path; normalized magnitudes scale by 1/sqrt(L).
            int period = PrimeUtil.FirstPrimeAbove(250) * 16;
            var fres = Samplerate / period;
            // Both tones fall exactly on bins 85 and 102, about 1016 Hz and 1219 Hz at 11.95 Hz
            // per bin, so each tone's energy stays in its own bin.
            int k1 = 85, k2 = 102;
            var f1 = new PureToneSignal(k1 * fres, Samplerate);
            var f2 = new PureToneSignal(k2 * fres, Samplerate);
            var frame = new double[period];
            for (int n = 0; n < period; n++)
            {
                frame[n] = 0.2 * f1.Amplitude(n) + 0.1 * f2.Amplitude(n);
            }

            var magnitude = Transform.FFTMagnitude(frame, true);

            Assert.AreEqual(4016, period);
            Assert.AreEqual(period / 2 + 1, magnitude.Length);
            // A tone of amplitude A has one-sided magnitude A·L/2, and scaling by 1/√L gives
            // A·√L/2; for 0.2 that is 0.2 × 63.37 / 2 ≈ 6.34.
            Assert.AreEqual(0.2 * Math.Sqrt(period) / 2, magnitude[k1], 1e-9);
            Assert.AreEqual(0.1 * Math.Sqrt(period) / 2, magnitude[k2], 1e-9);
            // Bin 2·85 − 102 = 68 is where a 2f1−f2 distortion product would fall; the frame is a
            // plain sum of the two tones, so it stays empty.
            Assert.AreEqual(0, magnitude[2 * k1 - k2], 1e-9);
        }

        /// <summary>
        /// 1024 is a power of two, 4016 is 251 × 16 and 97 is prime, so three kinds of transform
        /// length are covered.
        /// </summary>
        [TestCase(1024)]
        [TestCase(4016)]
        [TestCase(97)]
        public void ForwardAndInverseTransformsRestoreTheSignal(int length)
        {
            // The generator is seeded with the length, so every case draws the same input on each
            // run.
            var random = new Random(length);
            var x = Enumerable.Range(0, length).Select(i => random.NextUnity()).ToArray();

            // The 1/√L-style normalization may sit on the forward or on the inverse transform;
            // either pairing must return the input.
            var viaNormalizedForward = Transform.FFTI(Transform.FFT(x, true), false, length);
            var viaNormalizedInverse = Transform.FFTI(Transform.FFT(x, false), true, length);

            for (int i = 0; i < length; i++)
            {
                Assert.AreEqual(x[i], viaNormalizedForward[i], 1e-12);
                Assert.AreEqual(x[i], viaNormalizedInverse[i], 1e-12);
            }
        }

        [Test]
        public void InverseTransformWithoutALengthRestoresAnEvenLength()
        {
            // Length 6 gives the 4 bins 0..3; the implied inverse length is then 6.
            var x = new double[] { 0.5, -0.25, 1.0, 0.75, -1.0, 0.125 };

            // Without a length, FFTI infers 2 × (bins − 1); an odd length such as 7 also gives 4
            // bins, so only even lengths come back exactly.
            var back = Transform.FFTI(Transform.FFT(x, false), true);

            Assert.AreEqual(x.Length, back.Length);
            for (int i = 0; i < x.Length; i++)
            {
                Assert.AreEqual(x[i], back[i], 1e-12);
            }
        }

        [Test]
        public void TheTopThirdOctaveBandGetsTheEnergyOfItsBins()
        {
            // A flat spectrum reaching past the last band (100 kHz, edges about 89 to 112 kHz).
            var flat = Enumerable.Repeat(1.0, 1200).ToArray();

            var bands = Utils.ConvertToIsoR(flat, 100, IsoRSeries.IsoR10, false);

            // Its power is about its width in bins, (112 - 89) kHz / 100 Hz.
            Assert.AreEqual(Math.Sqrt(230), bands[bands.Length - 1], 0.5);
        }

        [Test]
        public void UpSamplingKeepsABandLimitedTone()
        {
            var tone = new PureToneSignal(1000, Samplerate);
            var doubled = new PureToneSignal(1000, 2 * Samplerate);
            // 480 samples at 48 kHz are 10 ms, that is ten periods of the 1 kHz tone.
            var a = Enumerable.Range(0, 480).Select(n => tone.Amplitude(n)).ToArray();

            var up = Resample.UpSample2(a);

            Assert.AreEqual(960, up.Length);
            for (int n = 0; n < up.Length; n++)
            {
                // Each upsampled sample must equal the same tone sampled at 96 kHz, so the 480 new
                // samples in between are checked too.
                Assert.AreEqual(doubled.Amplitude(n), up[n], 1e-9);
            }
        }

        [Test]
        public void CrossCorrelationNeedsARecordingAtLeastAsLongAsTheSignal()
        {
            // Called with 100 samples first and 50 second, the cross-correlation throws.
            Assert.Throws<ArgumentException>(() => ListAlgorithms.CrossCorrelate(new double[100], new double[50]));
        }

        [Test]
        public void ImpulseWindowTakesTheShapeOfALengthSetLater()
        {
            ITimeWindow window = new ImpulseTimeWindow(16, 4, 4);
            var made = new ImpulseTimeWindow(32, 4, 4);

            // The length is changed through ITimeWindow; every sample must then match a window
            // built with length 32 from the start, so the shape has to be recomputed and not just
            // extended.
            window.Length = 32;

            for (int n = 0; n < 32; n++)
            {
                Assert.AreEqual(made.Amplitude(n), window.Amplitude(n), 1e-12, "sample {0}", n);
            }
        }

        [Test]
        public void AnUnknownWindowTypeIsRefused()
        {
            // None gives null without an error, while a value that is not in the enum, such as
            // 999, throws ArgumentException.
            Assert.IsNull(TimeWindows.Construct(TimeWindowType.None, 64));
            Assert.Throws<ArgumentException>(() => TimeWindows.Construct((TimeWindowType)999, 64));
        }
    }
}
