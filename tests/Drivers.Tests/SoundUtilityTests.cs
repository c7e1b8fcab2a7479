using System;
using System.Linq;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using NUnit.Framework;

namespace Drivers.Tests
{
    /// <summary>
    /// The sound utilities' own signal work on made-up signals: the level and frequency of a tone,
    /// the left/right mix a graph hands to DirectShow, and a band-pass filter generated into the
    /// demo FIR filter.
    /// </summary>
    [TestFixture]
    public class SoundUtilityTests
    {
        [Test]
        public void ATonesFrequencyAndLevelAreFoundInItsSpectrum()
        {
            const double sampleRate = 48000;
            var samples = new double[4096];
            for (int i = 0; i < samples.Length; i++)
                samples[i] = 0.1 * Math.Sin(2 * Math.PI * 1500 * i / sampleRate);

            var spectrum = new double[samples.Length / 2];
            DspLib.FFTPow2TimeToAbsFreq(samples, spectrum, null);
            var tone = DspLib.FindPureToneAnalyzation(sampleRate / samples.Length, spectrum);

            Assert.AreEqual(1500, tone.Frequency, 0.01);
            Assert.AreEqual(-20, DspLib.AbsTodB(tone.Amplitude), 0.01);
            Assert.Less(tone.ThdN, 0.01);
        }

        /// <summary>
        /// A 512-point spectrum at 48 kHz has fewer bins (256) than the 80-per-decade series has bands
        /// up to 24 kHz; its power still ends up whole in the bands.
        /// </summary>
        [Test]
        public void AShortSpectrumsPowerIsKeptInTheIsoR80Bands()
        {
            var spectrum = Enumerable.Repeat(1.0, 256).ToArray();

            var bands = DspLib.ConvertToIsoR(spectrum, 48000.0 / 512, DspLib.IsoRSeries.IsoR80, false);

            Assert.AreEqual(255, bands.Sum(b => b * b), 0.01);
        }

        /// <summary>
        /// DirectShow takes one volume and a balance in 1/100 dB: the louder side gives the
        /// volume, the other side the balance, each side clamped to -100..0 dB.
        /// </summary>
        [Test]
        public void ALeftRightMixBecomesVolumeAndBalance()
        {
            int volume, balance;

            Mix.ToVolumeAndBalance(new Volume(-12.5, -5.0), out volume, out balance);
            Assert.AreEqual(-500, volume);
            Assert.AreEqual(750, balance);

            Mix.ToVolumeAndBalance(new Volume(3, -120), out volume, out balance);
            Assert.AreEqual(0, volume);
            Assert.AreEqual(-10000, balance);
        }

        [Test]
        public void ABandpassIsGeneratedIntoTheDemoFilter()
        {
            var demoFilter = new DemoFirFilter();
            var filter = new FirFilterControl(demoFilter) { Samplerate = 44100, NumberOfTaps = 2048 };

            filter.SetBandpass(900, 1100, DspLib.TimeWindowType.Blackman);
            filter.SetBandpass(4000, 6000, DspLib.TimeWindowType.Blackman);

            Assert.AreEqual(0, filter.GetFreqResponseAbs(1000, 0), 0.01);
            Assert.AreEqual(1, filter.GetFreqResponseAbs(5000, 0), 0.01);
            Assert.AreEqual(0, filter.GetFreqResponseAbs(8000, 1), 0.01);

            filter.SetBandpass(900, 1100, DspLib.TimeWindowType.Blackman);

            Assert.AreEqual(1, filter.GetFreqResponseAbs(1000, 1), 0.01);
            Assert.AreEqual(0, filter.GetFreqResponseAbs(700, 0), 0.01);
            Assert.AreEqual(0, filter.GetFreqResponseAbs(1400, 0), 0.01);
            var low1 = new double[2048];
            var low2 = new double[2048];
            var high1 = new double[2048];
            var high2 = new double[2048];
            demoFilter.GetCoefficients(low1, low2, high1, high2);
            CollectionAssert.AreEqual(low1, low2);
            Assert.AreEqual(1024, Array.IndexOf(low1, low1.Max()));
        }

        /// <summary>
        /// A graph's view of its volume conversion.
        /// </summary>
        abstract class Mix : LowLevelBaseGraph
        {
            public static void ToVolumeAndBalance(Volume dualVolume, out int volume, out int balance)
            {
                VolumeWithBalance(dualVolume, out volume, out balance);
            }
        }
    }
}
