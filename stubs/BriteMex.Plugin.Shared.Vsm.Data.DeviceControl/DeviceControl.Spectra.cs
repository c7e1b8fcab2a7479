// Stands in for the FFT measurement of the VSM/REM measuring device (its probe microphones): the spectra of the sound that reaches the probes, computed with the tree's DSP library (528 DspLib).
using System;
using System.Threading;
using BriteMex.SoundCardIO;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    public partial class DeviceControl
    {
        /// <summary>Sample rate (Hz) of the sound at the probes; each spectrum is taken over FftLength samples.</summary>
        public const int SampleRate = 32768;
        private const int FftLength = 8192;

        /// <summary>The sound that reaches both probe microphones: sound pressure in Pa at SampleRate; null while all is silent.</summary>
        public static double[] SoundAtProbes { get; set; }

        /// <summary>
        /// The probes' spectra while an FFT measurement runs, one per FftLength samples of sound:
        /// left and right, the 161 points from 100 Hz to 10 kHz (R80) in tenths of a dB SPL.
        /// </summary>
        public event Action<int[], int[]> FftSpectra;

        private Timer spectraTimer;
        private int soundPosition;

        private void StartSpectra()
        {
            StopSpectra();
            int periodMs = 1000 * FftLength / SampleRate;
            spectraTimer = new Timer(delegate { MeasureSpectrum(); }, null, periodMs, periodMs);
        }

        private void StopSpectra()
        {
            if (spectraTimer != null)
                spectraTimer.Dispose();
            spectraTimer = null;
        }

        /// <summary>The next FftLength samples at the probes as band levels (silence gives no spectrum).</summary>
        private void MeasureSpectrum()
        {
            double[] sound = SoundAtProbes;
            Action<int[], int[]> handler = FftSpectra;
            if (sound == null || sound.Length == 0 || handler == null || runningMeasurement == null)
                return;
            var block = new double[FftLength];
            for (int i = 0; i < FftLength; i++)
                block[i] = sound[(soundPosition + i) % sound.Length] / 20e-6;
            soundPosition = (soundPosition + FftLength) % sound.Length;
            var fft = new double[FftLength / 2];
            DspLib.FFTPow2TimeToAbsFreq(block, fft, null);
            double[] bands = DspLib.IsoR80_161_Subset(DspLib.ConvertToIsoR(fft, (double)SampleRate / FftLength, DspLib.IsoRSeries.IsoR80, true));
            var levels = new int[bands.Length];
            for (int i = 0; i < bands.Length; i++)
                levels[i] = double.IsInfinity(bands[i]) ? -32767 : (int)Math.Round(10 * bands[i]);
            handler(levels, (int[])levels.Clone());
        }
    }
}
