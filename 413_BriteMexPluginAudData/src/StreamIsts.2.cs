/*
 * Sets up looped playback of the single ISTS speech file and returns the gain in dB for it. The
 * setup follows the same steps as the FRESH and TEN setups: it sets playback options, builds a
 * per-band equalizer from the shared tables for the stimulus socket and shifts it down by its
 * in-span maximum. The gain then sums calibration, 1 kHz RETSPL, headroom and speech offset.
 * Because FilePath is fixed, NeedNewStream asks for a new stream only when the channel's signal
 * output changes or another file is loaded.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data
{
    public static class StreamIsts
    {
        public static double SetupAndCalculateGain_dB(IMeasurementSettings measurementSettings, AlligatorSharedMembers sharedMembers, IAudSoundControl audSoundControl)
        {
            var filePath = FilePath;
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

            // Insert types and every unlisted type share 4.7 dB; in the FRESH and TEN setups,
            // unlisted types get 5.3 dB instead.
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
                    calibration_dB = 8.7;
                    break;

                case TTransType.ttInsert:
                case TTransType.ttInsertCalbr:
                case TTransType.ttInsert_485:
                case TTransType.ttInsert_485calbr:
                case TTransType.ttInsertRetest:
                default:
                    calibration_dB = 4.7;
                    break;
            }

            var stimTransducer = EnumUtil.SignalOutputToSocket(MeasCondHelper.GetStimulusOutput(meascond), meascond.BoneConductorSelection);

            var minFreq = sharedMembers.transducerMinFreq[(int)stimTransducer];
            var maxFreq = sharedMembers.transducerMaxFreq[(int)stimTransducer];
            var freqList = AlligatorSharedMembers.AllowedFreq.Where(frequency => frequency >= minFreq && frequency <= maxFreq).Select(frequency => (double)frequency).ToList();

            var equalizing_dB = new double[freqList.Count];

            double headroomCheckLimit = Double.NegativeInfinity;
            var listIndex = 0;
            for (int i = 0; i < AlligatorSharedMembers.AllowedFreq.Length; i++)
            {
                int frequency = AlligatorSharedMembers.AllowedFreq[i];
                if (frequency >= minFreq && frequency <= maxFreq)
                {
                    // The band is the column-10 value minus column i, both scaled by 0.1 into dB.
                    // When SupportsStreamingWithNoEq is false, the fixed broadband correction for
                    // the band is also subtracted.
                    equalizing_dB[listIndex] = sharedMembers.toneSplOffset[(int)stimTransducer, 10] / 10.0 - sharedMembers.toneSplOffset[(int)stimTransducer, i] / 10.0;

                    if (!sharedMembers.SupportsStreamingWithNoEq)
                    {
                        equalizing_dB[listIndex] -= StreamCalibration.FixedBBEqualizing(stimTransType, i);
                    }

                    // hide DD-45 and TDH39 equalizer ripple up to 6500 Hz
                    if (frequency >= 250 && frequency <= 6500)
                    {
                        // The first band inside 250–6500 Hz always replaces the negative-infinity
                        // start, and the largest such band becomes the headroom.
                        if (equalizing_dB[listIndex] > headroomCheckLimit)
                        {
                            headroomCheckLimit = equalizing_dB[listIndex];
                        }
                    }
                    ++listIndex;
                }
            }

            // Shifting all bands down by the headroom puts the loudest in-span band at 0 dB; the
            // gain below adds the headroom back.
            headroom_dB = headroomCheckLimit;
            for (int i = 0; i < equalizing_dB.Count(); i++)
            {
                equalizing_dB[i] -= headroomCheckLimit;
            }

            audSoundControl.SetEqualizer(freqList.ToArray(), equalizing_dB);

            // Shared per-socket offsets are scaled by 0.1 into dB; column 10 of the tone tables
            // serves as the 1 kHz reference.
            var retSpeech_dB = 0.1 * sharedMembers.speechNoiseHlOffset[(int)stimTransducer];
            var splSpeech_dB = 0.1 * sharedMembers.speechSplOffset[(int)stimTransducer];
            var splTone1kHz_dB = 0.1 * sharedMembers.toneSplOffset[(int)stimTransducer, 10];
            var retTone1kHz_dB = 0.1 * sharedMembers.toneHlOffset[(int)stimTransducer, 10];

			// Example: 18.7 + speech SPL 10.0 − 1 kHz SPL 7.5 + calibration offset 0 = 21.2 dB.
			// Adding calibration 5.3, 1 kHz RETSPL 7.5 and headroom 3 gives 37.0 dB, or 25.0 dB
			// after subtracting a speech RETSPL of 12.0 when SupportsStreamingWithNoEq is false.
			var SpeechOffset_dB = 18.7 + splSpeech_dB - splTone1kHz_dB + StreamCalibration.CalibrationOffset(stimTransType, measurementSettings.Audiometer, sharedMembers.SupportsStreamingWithNoEq);
            var fakeGain_dB =  calibration_dB + retTone1kHz_dB + headroom_dB + SpeechOffset_dB;

            if (!sharedMembers.SupportsStreamingWithNoEq)
            {
                fakeGain_dB -= retSpeech_dB;
            }

            OdsTrace.Instance.WriteVerbose("ISTS Speech Offset    [dB]: " + SpeechOffset_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("ISTS Calibration      [dB]: " + calibration_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("ISTS Headroom         [dB]: " + headroom_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("ISTS Speech RETSPL    [dB]: " + retSpeech_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("ISTS Tone RETSPL 1kHz [dB]: " + retTone1kHz_dB.ToString("F1"));
            OdsTrace.Instance.WriteVerbose("ISTS FakeOffset       [dB]: " + fakeGain_dB.ToString("F1"));

            return fakeGain_dB;
        }

        public static string FilePath
        {
            get
            {
                // The same path for every setting, so only a different loaded file or a changed
                // signal output triggers a new stream.
                string tenFile = @"ISTS\ISTS_SwedenDomestic_65dB";

                tenFile += ".wav";

                var tenPath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "AudSoundLib", tenFile);
                return tenPath;
            }
        }

        /// <summary>
        /// True when the delta sets this channel's signal output (Left uses SignalOutput1, other
        /// channels SignalOutput2) or the loaded file is not the ISTS file.
        /// </summary>
        public static bool NeedNewStream(IMeasurementSettings meas, IDeltaMeasurementSettings delta, Channel channel, IAudSoundControl soundcontrol)
        {
            if ((channel == Channel.Left ? delta.MeasCond.SignalOutput1 : delta.MeasCond.SignalOutput2).HasValue)
            {
                return true;
            }
            
            if (FilePath != soundcontrol.FileSelection)
            {
                return true;
            }

            return false;
        }
    }
}
