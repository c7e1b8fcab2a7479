/*
 * Sets up looped playback of a FRESH noise file chosen by test frequency and returns the gain in
 * dB to apply to it. The setup method picks the file and sets playback options on the sound
 * control. It then builds a per-band equalizer from the shared calibration tables for the stimulus
 * socket, shifts that equalizer down by its headroom, and sums calibration, 1 kHz RETSPL, headroom
 * and offset terms into the gain. NeedNewStream uses the same FilePath, so a changed frequency or
 * a changed signal output for the channel asks for a new stream.
 */
using System;
using System.Linq;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data
{
    public static class StreamFresh
    {        
        public static double SetupAndCalculateGain_dB(IMeasurementSettings measurementSettings, AlligatorSharedMembers sharedMembers, IAudSoundControl audSoundControl)
        {
            // Reference level for the socket's stored FRESH calibration level: a stored 60 dBA
            // gives calibrationLevelDelta 65 − 60 = 5, so a DD45 gets 5.3 + 5 = 10.3 dB.
            const int baseCalibrationLevel = 65;
            var filePath = FilePath(measurementSettings.TonePoint.Freq1);
            // Unsupported frequencies give no file; the method then returns 0 without touching the
            // sound control.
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
            var stimTransducer = EnumUtil.SignalOutputToSocket(MeasCondHelper.GetStimulusOutput(meascond), meascond.BoneConductorSelection);
            double calibrationLevelDelta = baseCalibrationLevel - sharedMembers.fresh[(int)stimTransducer].GetCalibrationLevel_dBA();

            // Each transducer type adds its own dB constant to the level delta; types not listed
            // use the DD45 value.
            switch (stimTransType)
            {
                case TTransType.ttDD45:
                case TTransType.ttDD45_FF:
                    calibration_dB = 5.3 + calibrationLevelDelta;
                    break;

                case TTransType.ttTDH39_pnula:
                    calibration_dB = 6.2 + calibrationLevelDelta;
                    break;

                case TTransType.ttHDA300:
                    calibration_dB = 17.6 + calibrationLevelDelta;
                    break;

                case TTransType.ttTDH39_78_24_53:
                    calibration_dB = 8.7 + calibrationLevelDelta;
                    break;

                case TTransType.ttInsert:
                case TTransType.ttInsertCalbr:
                case TTransType.ttInsert_485:
                case TTransType.ttInsert_485calbr:
                case TTransType.ttInsertRetest:
                    calibration_dB = 4.7 + calibrationLevelDelta;
                    break;

                default:
                    calibration_dB = 5.3 + calibrationLevelDelta;
                    break;
            }

            var minFreq = sharedMembers.transducerMinFreq[(int)stimTransducer];
            var maxFreq = sharedMembers.transducerMaxFreq[(int)stimTransducer];
            var freqList = AlligatorSharedMembers.AllowedFreq.Where(frequency => frequency >= minFreq && frequency <= maxFreq).Select(frequency => (double)frequency).ToList();
            var equalizing_dB = new double[freqList.Count];
            double headroomCheckLimit = Double.NegativeInfinity;
            var listIndex = 0;

            // Index i walks every allowed frequency and is also the column in toneSplOffset and
            // the band index for the FRESH and broadband tables. listIndex advances only inside
            // the socket's range, keeping equalizing_dB aligned with freqList.
            for (int i = 0; i < AlligatorSharedMembers.AllowedFreq.Length; i++)
            {
                int frequency = AlligatorSharedMembers.AllowedFreq[i];
                if (frequency >= minFreq && frequency <= maxFreq)
                {
                    // A stored 75 in column 10 and 95 in column i give 7.5 − 9.5 = −2.0 dB. The
                    // FRESH long-term 1/3-octave level is then subtracted, and the fixed broadband
                    // correction is added unless the noise bandwidth is one third.
                    equalizing_dB[listIndex] = sharedMembers.toneSplOffset[(int)stimTransducer, 10] / 10.0 - sharedMembers.toneSplOffset[(int)stimTransducer, i] / 10.0;
                    equalizing_dB[listIndex] -= sharedMembers.fresh[(int)stimTransducer].GetLongTerm1_3_dBA(i);
                    equalizing_dB[listIndex] += measurementSettings.MeasCond.SignalOutputNoiseBandwidth == SignalOutputNoiseBandwidth.OneThird ? 0.0 : StreamCalibration.FixedBBEqualizing(stimTransType, i);
                    
                    // hide DD-45 and TDH39 equalizer ripple up to 6500 Hz
                    if (frequency >= 250 && frequency <= 6500)
                    {
                        // The limit starts at negative infinity, so the first band between 250 and
                        // 6500 Hz always sets it; bands outside that span never raise it.
                        if (equalizing_dB[listIndex] > headroomCheckLimit)
                        {
                            headroomCheckLimit = equalizing_dB[listIndex];
                        }
                    }
                    ++listIndex;
                }
            }

            // Subtracting the in-span maximum puts the loudest band in that span at 0 dB: bands
            // −2, 1.5 and 3 give headroom 3 and shifted bands −5, −1.5 and 0. Bands outside
            // 250–6500 Hz may stay above 0, and the headroom is added back into the gain below.
            headroom_dB = headroomCheckLimit;
            for (int i = 0; i < equalizing_dB.Count(); i++)
            {
                equalizing_dB[i] -= headroomCheckLimit;
            }

            audSoundControl.SetEqualizer(freqList.ToArray(), equalizing_dB);

            // Speech and 1 kHz SPL terms are fixed at 0 here, so SpeechOffset_dB reduces to the
            // CalibrationOffset term.
            var retSpeech_dB = 0.0; // when not using wnt
            var splSpeech_dB = 0.0;
            var splTone1kHz_dB = 0.0;
            var retTone1kHz_dB = sharedMembers.fresh[(int)stimTransducer].GetRetsplAtFrequency_dB(1000);
            

            var SpeechOffset_dB = 0.0 + splSpeech_dB - splTone1kHz_dB + StreamCalibration.CalibrationOffset(stimTransType, measurementSettings.Audiometer, sharedMembers.SupportsStreamingWithNoEq);
            // Example: calibration 10.3, 1 kHz RETSPL 7.5, headroom 3 and offset 0 give 20.8 dB.
            var fakeGain_dB = calibration_dB + retTone1kHz_dB + headroom_dB + SpeechOffset_dB;

            if (!sharedMembers.SupportsStreamingWithNoEq)
            {
                fakeGain_dB -= retSpeech_dB;
            }

          
            OdsTrace.Instance.WriteVerbose("FRESH Speech Offset    [dB]: " + SpeechOffset_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("FRESH Calibration      [dB]: " + calibration_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("FRESH Headroom         [dB]: " + headroom_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("FRESH Speech RETSPL    [dB]: " + retSpeech_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("FRESH Tone RETSPL 1kHz [dB]: " + retTone1kHz_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("FRESH FakeOffset       [dB]: " + fakeGain_dB.ToString("F1"));

            return fakeGain_dB;
        }

        /// <summary>
        /// A frequency not in the list yields null.
        /// </summary>
        public static string FilePath(int frequency)
        {
            // The result is FRESH_noise\FRESH_<frequency>.wav under AudSoundLib in the install
            // directory; 1000 yields ...\AudSoundLib\FRESH_noise\FRESH_1000.wav.
            var tenFile = @"FRESH_noise\";
            
            switch (frequency)
            {
                case 125:
                case 250:
                case 500:
                case 750:
                case 1000:
                case 1500:
                case 2000:
                case 3000:
                case 4000:
                case 6000:
                case 8000:
                case 10000:
                    tenFile += "FRESH_" + frequency;
                    break;

                default:
                    return null;
            }

            tenFile += ".wav";

            var tenPath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "AudSoundLib", tenFile);
            return tenPath;
        }

        /// <summary>
        /// Returns true when the delta sets this channel's signal output (Left reads SignalOutput1,
        /// any other channel SignalOutput2). It also returns true when the path for the current
        /// frequency differs from the loaded file by value, which includes a null path against a
        /// loaded file.
        /// </summary>
        public static bool NeedNewStream(IMeasurementSettings meas, IDeltaMeasurementSettings delta, Channel channel, IAudSoundControl soundcontrol)
        {
            if ((channel == Channel.Left ? delta.MeasCond.SignalOutput1 : delta.MeasCond.SignalOutput2).HasValue)
            {
                return true;
            }

            if (FilePath(meas.TonePoint.Freq1) != soundcontrol.FileSelection)
            {
                return true;
            }

            return false;
        }
    }
}
