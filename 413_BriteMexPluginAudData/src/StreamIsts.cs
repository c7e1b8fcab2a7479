/*
 * Sets up playback of one fixed signal file, band-limited around the test frequency. Band edges
 * come from a configurable percentage table. The file's level in that band is estimated from
 * stored spectra weighted by a FIR bandpass response. A gain derived from the band's peak is
 * applied through the player's equalizer, and the resulting level goes to calibration. The
 * frequency is kept in the player's Tag so NeedNewStream can detect a mismatch.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.SoundCardIO;
    using BriteMex.Utility;
    using BriteMex.Plugin.Aud;

    public static class StreamIsts
    {
        /// <summary>
        /// Cached on first read, so the environment check runs once and later changes to the
        /// variable have no effect.
        /// </summary>
        private static string filePath;
        public static string FilePath
        {
            get
            {
                if (filePath == null)
                {
                    string suiteBase;
                    if (Environment.GetEnvironmentVariable("NCrunch") == "1")
                    {
                        suiteBase = InstalledInfo.ZalriVioInstallDir;
                    }
                    else
                    {
                        suiteBase = InstalledInfo.BaseDirectory;
                    }
                    filePath = Path.Combine(suiteBase, "AudSoundLib\\ISTS\\", "ISTS-v1.0_60sec.wav");
                }
                return filePath;
            }
        }

        // Calculate compensated Delta_BPF bandwidth (accepted variation) relative the original BPF.
        public static Tuple<double, double> GetBand(double frequency, ISignalBandwidths signalBandWidths)
        {
            // Both lists come from the same entries, so index i in one matches index i in the
            // other.
            List<double> actualSignalBandWidths = signalBandWidths.Widths
                .Select(w => (double)w.Frequency).ToList();

            List<double> actualPercentages = signalBandWidths.Widths
                .Select(w => (double)w.Percent).ToList();

            // From interpolation array
            double bandWidth = DspLib.LinearInterpolation(
                actualSignalBandWidths,
                actualPercentages,
                frequency);

            // 3dB factor
            double v = 0.01 * bandWidth;
            // q satisfies q - 1/q = v, so lower times upper equals the frequency squared and the
            // width is exactly bandWidth percent of it; 20 percent at 1000 Hz gives q of about
            // 1.105 and a band of about 905 to 1105 Hz.
            double q = (v + Math.Sqrt(v * v + 4)) / 2;
            double lowerFrequency = frequency / q;
            double upperFrequency = frequency * q;
            return new Tuple<double, double>(lowerFrequency, upperFrequency);
        }

        private static Tuple<double, double> CalculateFileBandRmsAndMax(Tuple<double, double> band)
        {
            FirFilterControl osf =
                new FirFilterControl(new DemoFirFilter())
                    {
                        Samplerate = 44100, NumberOfTaps = 2048
                    };
            FirFilterControl.BandpassResp rmsfilter = osf.GetBandpassResp(
                band.Item1, band.Item2, DspLib.TimeWindowType.Blackman);
            double maxSq = 0;
            double rmsSq = 0;
            // There are 4096 bins, evenly spaced about 5.38 Hz apart from 0 Hz to just under 22050
            // Hz (half of 44100), so both stored tables need at least 4096 values.
            for (int i = 0; i < 2048 * 2; i++)
            {
                double f = i * 22050.0 / (2048 * 2);
                double amplitude = rmsfilter.Amplitude(f);
                double amplitudeSq = amplitude * amplitude;
                // Squared response amplitudes weight the stored squared RMS and peak spectra,
                // giving band-limited power sums that are converted to dB below.
                rmsSq += amplitudeSq * StreamIstsTable.RMS_Squared[i];
                maxSq += amplitudeSq * StreamIstsTable.Max_Squared[i];
            }
            double rms_dB = DspLib.AbsSqTodB(rmsSq, Double.MinValue);
            double max_dB = DspLib.AbsSqTodB(maxSq, Double.MinValue);
            return new Tuple<double, double>(rms_dB, max_dB);
        }

        public static Tuple<double, double> CalculateFileBandRmsAndGain(Tuple<double, double> band)
        {
            var rmsMax_dB = CalculateFileBandRmsAndMax(band);
            // A band peak of -10 dB gives +4 dB of gain, and a band RMS of -20 dB then becomes -16
            // dB in the first item.
            double gain_dB = -0.4 * rmsMax_dB.Item2;
            return new Tuple<double, double>(
                rmsMax_dB.Item1 + gain_dB, gain_dB);
        }

        public static double SetupSoundControl(Tuple<double, double> band, IAudSoundControl audSoundControl)
        {
            audSoundControl.FileSelection = StreamIsts.FilePath;
            audSoundControl.RepeatPlaying = true;
            audSoundControl.SamplerateRequest = 44100;
            audSoundControl.PlayToEndOfStream = true;
            audSoundControl.EqualizerOn = true;

            var fileBandRmsGain = StreamIsts.CalculateFileBandRmsAndGain(band);
            // The equalizer applies this gain inside the band, so the returned level already
            // includes it.
            audSoundControl.SetEqualizerBandpass(band.Item1, band.Item2, fileBandRmsGain.Item2);
            audSoundControl.EqualizerOn = true;

            return fileBandRmsGain.Item1;
        }

        public static double SetupAndCalculateGain_dB(
            IMeasurementSettings measurementSettings,
            AlligatorSharedMembers sharedMembers,
            IAudSoundControl audSoundControl)
        {
            int frequency = measurementSettings.TonePoint.Freq1;
            Tuple<double, double> band = StreamIsts.GetBand(frequency, measurementSettings.SignalBandwidthsIsts);
            double rmsStreamTable = StreamIsts.SetupSoundControl(band, audSoundControl);

            double gain_dB = StreamCalibration.GetToneBandGain_dB(
                frequency,
                band,
                measurementSettings.MeasCond,
                sharedMembers,
                rmsStreamTable);

            // Read back by NeedNewStream to compare against the current Freq1.
            audSoundControl.Tag = frequency;
            return gain_dB;
        }

        public static bool NeedNewStream(IMeasurementSettings meas, IDeltaMeasurementSettings delta, Channel channel, IAudSoundControl soundcontrol)
        {
            if (delta.TonePoint.Freq1.HasValue || delta.TonePoint.Freq2.HasValue)
            {
                return true; // Stream changes
            }

            // Check HW changes
            TSignalOutput? signalOut = (channel == Channel.Left) ? 
                delta.MeasCond.SignalOutput1 :
                delta.MeasCond.SignalOutput2;
            if (signalOut.HasValue)
            {
                return true;
            }

            // Every setup selects this same file, so this check only catches a player holding
            // another file; the frequency itself is checked through Tag.
            if (StreamIsts.FilePath != soundcontrol.FileSelection)
            {
                return true;
            }

            // A Tag that Convert.ToInt32 cannot convert throws, and the catch also treats that as
            // needing a new stream.
            try
            {
                if (Convert.ToInt32(soundcontrol.Tag) != meas.TonePoint.Freq1)
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }
    }
}
