/*
 * Sets up looped playback of a TEN noise file chosen by stimulus transducer type and returns the
 * gain in dB for it. FilePath maps the transducer type to a file, or logs and returns null when
 * there is none. The setup then sets playback options, builds a per-band equalizer from the shared
 * calibration tables for the stimulus socket and lowers it by its in-span maximum. The gain sums
 * calibration, 1 kHz RETSPL, headroom and speech offset. NeedNewStream compares the path for the
 * current settings with the loaded file, so switching transducer type also asks for a new stream.
 */
using System;
using System.Linq;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Support for the TEN (Threshold Equalizing Noise).
    /// Describes test stimulus signal for TEN tone thresholds.
    /// </summary>
    public static class StreamTen
    {
        /// <summary>
        /// Hide wav file generating details using a class instead of a singleton.
        /// </summary>
        public static double SetupAndCalculateGain_dB(IMeasurementSettings measurementSettings, AlligatorSharedMembers sharedMembers, IAudSoundControl audSoundControl)
        {
            // No TEN file for this transducer type means no setup at all and a gain of 0.
            var filePath = FilePath(measurementSettings);
            if (filePath == null)
            {
                return 0;
            }

            audSoundControl.FileSelection = filePath;
            audSoundControl.RepeatPlaying = true;
            audSoundControl.SamplerateRequest = 44100;
            audSoundControl.PlayToEndOfStream = true;
            audSoundControl.EqualizerOn = true;

            var meascond = measurementSettings.MeasCond;
            double calibration_dB;
            double headroom_dB = 0;
            var stimTransType = MeasCondHelper.GetStimulusTransducer(meascond);

            // Fixed calibration constant per transducer type; TDH39_78_24_53 gets 15.6 dB here,
            // and unlisted types use the DD45 value 5.3.
            switch (stimTransType)
            {
                case TTransType.ttDD45:
                case TTransType.ttDD45_FF:
                    calibration_dB = 5.3;
                    break;

                case TTransType.ttTDH39_pnula:
                    calibration_dB = 6.2;
                    break;

                case TTransType.ttHDA300:
                    calibration_dB = 17.6;
                    break;

                case TTransType.ttTDH39_78_24_53:
                    calibration_dB = 15.6;
                    break;

                case TTransType.ttInsert:
                case TTransType.ttInsertCalbr:
                case TTransType.ttInsert_485:
                case TTransType.ttInsert_485calbr:
                case TTransType.ttInsertRetest:
                    calibration_dB = 4.7;
                    break;

                default:
                    calibration_dB = 5.3;
                    break;
            }

            // The transducer type chooses constants and file, while this socket chooses the row in
            // each shared table below.
            var stimTransducer = EnumUtil.SignalOutputToSocket(MeasCondHelper.GetStimulusOutput(meascond), meascond.BoneConductorSelection);

            var minFreq = sharedMembers.transducerMinFreq[(int)stimTransducer];
            var maxFreq = sharedMembers.transducerMaxFreq[(int)stimTransducer];
            var freqList = AlligatorSharedMembers.AllowedFreq.Where(frequency => frequency >= minFreq && frequency <= maxFreq).Select(frequency => (double)frequency).ToList();

            var equalizing_dB = new double[freqList.Count];

            double headroomCheckLimit = Double.NegativeInfinity;
            var listIndex = 0;
            // Index i walks every allowed frequency and also indexes the table column and the
            // broadband band. listIndex counts only frequencies inside the socket's range, so
            // equalizing_dB lines up with freqList.
            for (int i = 0; i < AlligatorSharedMembers.AllowedFreq.Length; i++)
            {
                int frequency = AlligatorSharedMembers.AllowedFreq[i];
                if (frequency >= minFreq && frequency <= maxFreq)
                {
                    // A stored 75 in column 10 and 95 in column i give 7.5 − 9.5 = −2.0 dB. The
                    // broadband correction is subtracted only when SupportsStreamingWithNoEq is
                    // false.
                    equalizing_dB[listIndex] = sharedMembers.toneSplOffset[(int)stimTransducer, 10] / 10.0 - sharedMembers.toneSplOffset[(int)stimTransducer, i] / 10.0;

                    if (!sharedMembers.SupportsStreamingWithNoEq)
                    {
                        equalizing_dB[listIndex] -= StreamCalibration.FixedBBEqualizing(stimTransType, i);
                    }
                    // hide DD-45 and TDH39 equalizer ripple up to 6500 Hz
                    if (frequency >= 250 && frequency <= 6500)
                    {
                        // Only bands between 250 and 6500 Hz can raise the limit, which starts at
                        // negative infinity, so the first such band always sets it.
                        if (equalizing_dB[listIndex] > headroomCheckLimit)
                        {
                            headroomCheckLimit = equalizing_dB[listIndex];
                        }
                    }
                    ++listIndex;
                }
            }

            // Bands −2, 1.5 and 3 dB give headroom 3 and shifted bands −5, −1.5 and 0; the gain
            // adds the 3 dB back, offsetting the shift.
            headroom_dB = headroomCheckLimit;
            for (int i = 0; i < equalizing_dB.Count(); i++)
            {
                equalizing_dB[i] -= headroomCheckLimit;
            }

            audSoundControl.SetEqualizer(freqList.ToArray(), equalizing_dB);

            // Shared offsets are scaled by 0.1 into dB; column 10 of the tone tables is the 1 kHz
            // reference.
            var retSpeech_dB = 0.1 * sharedMembers.speechNoiseHlOffset[(int)stimTransducer];
            var splSpeech_dB = 0.1 * sharedMembers.speechSplOffset[(int)stimTransducer];
            var splTone1kHz_dB = 0.1 * sharedMembers.toneSplOffset[(int)stimTransducer, 10];
            var retTone1kHz_dB = 0.1 * sharedMembers.toneHlOffset[(int)stimTransducer, 10];

			var SpeechOffset_dB = (18.7 + splSpeech_dB - splTone1kHz_dB + StreamCalibration.CalibrationOffset(stimTransType, measurementSettings.Audiometer, sharedMembers.SupportsStreamingWithNoEq));
            // Example with DD45: calibration 5.3, 1 kHz RETSPL 7.5, headroom 3 and speech offset
            // 21.2 sum to 37.0 dB.
            var fakeGain_dB = calibration_dB + retTone1kHz_dB + headroom_dB + SpeechOffset_dB;

            if (!sharedMembers.SupportsStreamingWithNoEq)
            {
                fakeGain_dB -= retSpeech_dB;
            }

            OdsTrace.Instance.WriteVerbose("TEN Speech Offset    [dB]: " + SpeechOffset_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("TEN Calibration      [dB]: " + calibration_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("TEN Headroom         [dB]: " + headroom_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("TEN Speech RETSPL    [dB]: " + retSpeech_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("TEN Tone RETSPL 1kHz [dB]: " + retTone1kHz_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("TEN FakeOffset       [dB]: " + fakeGain_dB.ToString("F1"));

            return fakeGain_dB;
        }

        /// <summary>
        /// Each supported transducer type maps to one TEN file under AudSoundLib in the install
        /// directory, for example ttHDA300 to TEN\HDA300.wav; all insert variants share
        /// TEN\Insert.wav.
        /// </summary>
        public static string FilePath(IMeasurementSettings measurementSettings)
        {
            var stimTrans = MeasCondHelper.GetStimulusTransducer(measurementSettings.MeasCond);
            string tenFile;

            switch (stimTrans)
            {
                case TTransType.ttDD45:
                case TTransType.ttDD45_FF:
                    tenFile = @"TEN\TDH39-303";
                    break;

                case TTransType.ttTDH39_pnula:
                    tenFile = @"TEN\HDA200";
                    break;

                case TTransType.ttHDA300:
                    tenFile = @"TEN\HDA300";
                    break;

                case TTransType.ttTDH39_78_24_53:
                    tenFile = @"TEN\TDH39-PD95-318";
                    break;

                case TTransType.ttInsert:
                case TTransType.ttInsertCalbr:
                case TTransType.ttInsert_485:
                case TTransType.ttInsert_485calbr:
                case TTransType.ttInsertRetest:
                    tenFile = @"TEN\Insert";
                    break;

                default:
                    OdsTrace.Instance.WriteInfo("TEN noise is not supported for transducer: " + stimTrans);
                    return null;
            }

            tenFile += ".wav";

            return System.IO.Path.Combine(InstalledInfo.BaseDirectory, "AudSoundLib", tenFile);
        }
        

        /// <summary>
        /// True when the delta sets this channel's signal output (Left uses SignalOutput1, other
        /// channels SignalOutput2) or the TEN path for the current transducer type differs from the
        /// loaded file. An unsupported type gives a null path, which differs from any loaded file.
        /// </summary>
        public static bool NeedNewStream(IMeasurementSettings meas, IDeltaMeasurementSettings delta, Channel channel, IAudSoundControl soundcontrol)
        {
            if ((channel == Channel.Left ? delta.MeasCond.SignalOutput1 : delta.MeasCond.SignalOutput2).HasValue)
            {
                return true;
            }

            if (FilePath(meas) != soundcontrol.FileSelection)
            {
                return true;
            }

            return false;
        }
    }
}
