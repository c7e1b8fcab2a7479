/*
 * Prepares a looped stream for one test frequency: it picks that frequency's file, configures the
 * player, and passes a tabulated per-frequency level to the calibration code, which returns the
 * playback gain in dB. GetBand turns an interpolated bandwidth table into band edges, and
 * NeedNewStream decides from pending changes and the selected file whether setup must run again.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.SoundCardIO;
    using BriteMex.Utility;
    using BriteMex.Plugin.Aud;

    public static class StreamFresh
    {
        /// <summary>
        /// For example, 1000 gives FRESH_1000.wav under AudSoundLib\FRESH in the base directory;
        /// NeedNewStream compares this exact string with the player's selection.
        /// </summary>
        public static string FilePath(int frequency)
        {
            string filename = string.Format("FRESH_{0}.wav", frequency);
            return Path.Combine(InstalledInfo.BaseDirectory, @"AudSoundLib\FRESH\", filename);
        }

        // This number means that an audiogram level of x dB(HTL) will be played to the ear
        // as the level in the ear canal of a 0dB HL pure tone of equal frequency.
        public static Double GetRms_dB(int frequency)
        {
            // Only these fifteen frequencies have a level; any other value throws
            // ArgumentException, including 16000 and 20000, which SteepFiltFreq does list.
            switch (frequency)
            {
            case 125:
                return -17.8405366903245;
            case 250:
                return -17.8076920949137;
            case 500:
                return -17.8522877880425;
            case 750:
                return -17.8998824272527;
            case 1000:
                return -17.7880334156013;
            case 1500:
                return -18.0018663903829;
            case 2000:
                return -17.7633078853277;
            case 3000:
                return -17.8157994964568;
            case 4000:
                return -17.8744787963123;
            case 6000:
                return -17.8192260346616;
            case 8000:
                return -17.844211068565;
            case 9000:
                return -17.829522468483;
            case 10000:
                return -17.757126910526;
            case 11200:
                return -17.8940105400804;
            case 12500:
                return -17.9560037106472;
            default:
                throw new ArgumentException("No FRESH Streaming for: " + frequency + "Hz");
            }
        }

        /// <summary>
        /// Paired by index with SteepFiltBW (17 entries each, ascending) as the x and y values
        /// interpolated in GetBand.
        /// </summary>
        public static readonly ReadOnlyCollection<double> SteepFiltFreq = new ReadOnlyCollection<double>(new List<double>
        {
            125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000,
            10000, 11200, 12500, 16000, 20000
        });


        public static readonly ReadOnlyCollection<double> SteepFiltBW = new ReadOnlyCollection<double>(new List<double>
        {
            29, 29, 24, 20, 17, 13, 11, 9, 8, 8, 8, 8,
            8, 8, 8, 8, 8
        });


        ///<summary> Calculates the lower and upper band frequency for BPF from the original BPF.</summary>
        public static Tuple<double, double> GetBand(double frequency)
        {
            // From interpolation array
            double halfOctaveIntervalPercent = DspLib.LinearInterpolation(
                SteepFiltFreq,
                SteepFiltBW,
                frequency) * 2;

            // Doubling and then halving leaves each edge one table percentage from the centre; at
            // 1000 Hz the table gives 17, so the band runs from 830 to 1170 Hz.
            double lowerFrequency = frequency * (100 - 0.5 * halfOctaveIntervalPercent) / 100.0;
            double upperFrequency = frequency * (100 + 0.5 * halfOctaveIntervalPercent) / 100.0;
            return new Tuple<double, double>(lowerFrequency, upperFrequency);
        }

        public static double SetupAndCalculateGain_dB(
            IMeasurementSettings measurementSettings,
            AlligatorSharedMembers sharedMembers,
            IAudSoundControl audSoundControl)
        {
            int frequency = measurementSettings.TonePoint.Freq1;
            // The file is selected before the level lookup, so an unsupported frequency leaves
            // this selection set when GetRms_dB throws.
            audSoundControl.FileSelection = FilePath(frequency);
            audSoundControl.RepeatPlaying = true;
            audSoundControl.SamplerateRequest = 48000;
            audSoundControl.PlayToEndOfStream = true;
            audSoundControl.EqualizerOn = false;

            BriteMex.Plugin.Aud.IMeasCond measCond = measurementSettings.MeasCond;

            double streamRms_dB = StreamFresh.GetRms_dB(frequency);
            double gain_dB = StreamCalibration.GetToneGain_dB(
                frequency, measCond, sharedMembers, streamRms_dB);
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
            // A pending output change on this channel's side also needs a new setup; Left reads
            // SignalOutput1 and any other channel reads SignalOutput2.
            if (signalOut.HasValue)
            {
                return true;
            }

            // With nothing pending, a player whose selected file differs from the one for the
            // current Freq1 still needs setup.
            if (FilePath(meas.TonePoint.Freq1) != soundcontrol.FileSelection)
            {
                return true;
            }

            return false;
        }
    }
}
