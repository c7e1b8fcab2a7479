using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.SoundCardIO;
using BriteMex.Utility;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// Equalizes a transducer of the HIT box: plays pink noise through it and adjusts the 161
    /// band levels (1/80 octave, DspLib.IsoR80Fm_161) until the reference microphone hears the
    /// requested level in every band.
    /// </summary>
    public static class EqualizeService
    {
        private const int MaxRounds = 6;
        private const int SpectraPerRound = 10;
        private const int SettlingSpectra = 3;
        private const double ToleranceDb = 1.0;
        /// <summary>
        /// A reference microphone hearing less than this in every band is taken as broken.
        /// </summary>
        private const double RefMicFloorDbSpl = 20.0;
        private static readonly TimeSpan SpectrumTimeout = TimeSpan.FromSeconds(5);

        private static readonly string pinkNoiseFilePath = Path.Combine(InstalledInfo.BaseDirectory, "Soundlib\\Misc\\Pink Noise.wav");

        /// <param name="deviceType">The box to use (the real one or the demo).</param>
        /// <param name="transducer">The transducer to equalize.</param>
        /// <param name="level">The level in dB SPL each band should reach at the reference microphone.</param>
        public static EqualizationResult PerformBoxEqualization_161(SupportedDevices deviceType, HitBoxTransducer transducer, double level)
        {
            IAuricalHitDevice<IDeviceOptions> device;
            switch (deviceType)
            {
                case SupportedDevices.AuricalHit:
                    device = new AuricalHitDevice("EqualizeService");
                    break;
                case SupportedDevices.AuricalHitDemo:
                    device = new AuricalHitDemoDevice();
                    break;
                default:
                    return new EqualizationResult(EqualizationStatus.FailedUnexpected, transducer, null, "Equalization needs a HIT box; none is selected");
            }

            BlockingCollection<FftData> spectra = new BlockingCollection<FftData>();
            Action<FftData> collect = fftData => spectra.Add(fftData);
            device.NewFftSpectrum += collect;
            try
            {
                if (!device.Connected)
                    device.Connect();
                if (!device.Connected)
                    return new EqualizationResult(EqualizationStatus.FailedUnexpected, transducer, null, "Equalization: the HIT box is not connected");

                device.StartFftSpectra(200, DspLib.TimeWindowType.Hanning, true, null);
                double[] eq = new double[DspLib.IsoR80Fm_161.Count];
                for (int round = 0; round < MaxRounds; round++)
                {
                    device.StartOutput(transducer, 0, pinkNoiseFilePath, eq);
                    double[] heard = AverageRefMicBands(spectra);
                    if (heard == null)
                        return new EqualizationResult(EqualizationStatus.FailedUnexpected, transducer, null,
                            "Equalization: no spectra from the HIT box" + (device.FailedException != null ? ": " + device.FailedException.Message : ""));
                    if (heard.Max() < RefMicFloorDbSpl)
                        return new EqualizationResult(EqualizationStatus.FailedRefMicBroken, transducer, null, "Equalization: the reference microphone hears nothing");

                    double worst = 0;
                    for (int i = 0; i < eq.Length; i++)
                    {
                        double deviation = level - heard[i];
                        eq[i] += deviation;
                        worst = Math.Max(worst, Math.Abs(deviation));
                    }
                    OdsTrace.Instance.WriteVerbose("EqualizeService round " + round + ": largest deviation " + worst.ToString("F1") + " dB");
                    if (worst < ToleranceDb)
                        return new EqualizationResult(EqualizationStatus.Success, transducer, eq, "Equalization done");
                }
                return new EqualizationResult(EqualizationStatus.FailedUnstable, transducer, null, "Equalization did not settle within " + ToleranceDb + " dB");
            }
            catch (Exception ex)
            {
                return new EqualizationResult(EqualizationStatus.FailedUnexpected, transducer, null, "Equalization failed: " + ex.Message);
            }
            finally
            {
                device.NewFftSpectrum -= collect;
                try
                {
                    device.StopOutput();
                    device.StopFftSpectra();
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteWarning("EqualizeService: stopping the HIT box failed: " + ex.Message);
                }
                device.Dispose();
            }
        }

        /// <summary>
        /// The reference microphone's band levels (dB SPL), averaged in power over SpectraPerRound
        /// spectra after the output settled; null when the spectra stop coming.
        /// </summary>
        private static double[] AverageRefMicBands(BlockingCollection<FftData> spectra)
        {
            FftData fftData;
            while (spectra.TryTake(out fftData)) { }
            double[] sum = null;
            for (int n = 0; n < SettlingSpectra + SpectraPerRound; n++)
            {
                if (!spectra.TryTake(out fftData, SpectrumTimeout))
                    return null;
                if (n < SettlingSpectra)
                    continue;
                double[] bands = DspLib.ConvertToCustomFrequencies(DspLib.IsoR80Fm_161, fftData.Ch1Fft, fftData.FrequencyResolution, false);
                if (sum == null)
                    sum = new double[bands.Length];
                for (int i = 0; i < bands.Length; i++)
                    sum[i] += bands[i] * bands[i];
            }
            return sum.Select(s => DspLib.AbsSqTodB(s / SpectraPerRound, -200)).ToArray();
        }
    }
}
