/*
 * Converts the speech part of an audio measurement from the BriteMex device structures into the
 * speech model. ParseSpeech builds a test list from the speech audiograms, adds the device info,
 * and wraps both in a Speech. For each audiogram, ParserHelper.Channel1IsStimulus decides once
 * which of the two channels carries the stimulus. That flag then chooses, for every paired field
 * (Condition, SignalOutput, TransType, SignalType, dBWeighting, Intensity), which copy feeds the
 * stimulus values and which feeds the masking values. Audiograms whose type has no mapping are
 * dropped, and the curve points are mapped lazily through Select.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using SpeechPoint = IxbeVel.Audiometry.SpeechModel.Interface.SpeechPoint;


namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class SpeechParser {
        /// <summary>
        /// Marker for a level field that holds no value; ParseSnr turns it into NaN instead of
        /// reporting -32767 dB.
        /// </summary>
        private const short InvalidLevel = -32767;

        internal static Speech ParseSpeech(IAudioMeasurement measurementData) {
            // When measurementData.Speech is null, the test list comes back empty and the ?.
            // passes null device info on, so the Speech gets a null device.
            var speechTests = ParseSpeechAudiograms(measurementData.Speech);
            var audiometricDevice = ParseAudiometricDevice(measurementData.Speech?.DeviceInfo);

            return new Speech(speechTests, audiometricDevice);
        }

        private static List<SpeechTest> ParseSpeechAudiograms(ISpeechMeasurementAll speechTests) {
            var tests = new List<SpeechTest>();

            // A null Speech section or a null measurement list yields an empty list rather than an
            // exception.
            if (speechTests?.SpeechMeasurements != null) {
                foreach (var speechAudiogram in speechTests.SpeechMeasurements) {
                    // This flag fixes, for the whole audiogram, which channel is the stimulus and
                    // which is masking; the same value is passed into the conditions and into
                    // every point so they agree.
                    var channel1IsStimulus = ParserHelper.Channel1IsStimulus(speechAudiogram.MeasCond);
                    SpeechTestType testType;

                    // Any type not handled in ParseMeasurementType skips the entire audiogram,
                    // including its curve and sentence list.
                    if (!ParseMeasurementType(speechAudiogram.Type, out testType))
                        continue;

                    var measCond = GetMeasurementConditions(speechAudiogram, channel1IsStimulus, testType);
                    // Select is deferred, so CreateMeasurement runs only when the sequence is
                    // enumerated.
                    var measurements = speechAudiogram.Curve.Select(x => CreateMeasurement(speechAudiogram.MeasCond, x, channel1IsStimulus));
                    // The sentence list is read only from the first curve point, so this needs a
                    // curve with at least one point.
                    var test = new SpeechTest(measCond, measurements,
                        ParseInternalSentenceList(speechAudiogram.Curve[0].InternalSpeechSentenceList));
                    tests.Add(test);
                }
            }
            return tests;
        }

        /// <summary>
        /// testType is preset so the out parameter is assigned even on the false path; callers must
        /// check the return value before using it. WrsForm203 is the only type that maps to
        /// WordRecognition.
        /// </summary>
        private static bool ParseMeasurementType(BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType speechMeasurementType, out SpeechTestType testType) {
            testType = SpeechTestType.Mcl;

            switch (speechMeasurementType) {
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Lmcl:
                    testType = SpeechTestType.Lmcl;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Mcl:
                    testType = SpeechTestType.Mcl;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Srt:
                    testType = SpeechTestType.Srt;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WrsForm203:
                    testType = SpeechTestType.WordRecognition;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Tust:
                    testType = SpeechTestType.Tust;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each stimulus-side value comes from the stimulus channel and the masking ear from the
        /// other one. For example, with channel 1 as stimulus, Condition1, SignalOutput1 and
        /// TransType1 give the aided condition, transducer and stimulus ear, while SignalOutput2
        /// gives the masking ear.
        /// </summary>
        private static MeasurementConditions GetMeasurementConditions(ISpeechMeasurement speechMeasurement, bool channel1IsStimulus, SpeechTestType testType) {
            var measCond = speechMeasurement.MeasCond;

            var aidedCondition = ParserHelper.GetAidedCondition(channel1IsStimulus ? measCond.Condition1 : measCond.Condition2, measCond.HIDescr);
            var transducer = ParserHelper.GetTransducer(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                channel1IsStimulus ? measCond.TransType1 : measCond.TransType2);
            var stimulusEar = ParserHelper.GetEar(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2);
            var maskingEar = ParserHelper.GetEar(channel1IsStimulus ? measCond.SignalOutput2 : measCond.SignalOutput1);

            // SNR is NaN when the SNR mode is Off, and also when the stored value is the invalid
            // marker. It is otherwise taken as whole dB with no scaling, so a stored 5 becomes
            // 5.0.
            var snr = measCond.SpeechMeasurementSnrMode != SnrMode.Off ? ParseSnr(measCond.SpeechMeasurementSNRinDB) : double.NaN;
            var stimulusSource = ParseStimulusSource(measCond, channel1IsStimulus);

            return new MeasurementConditions(measCond.Index, stimulusEar, maskingEar, transducer, aidedCondition, snr, testType, speechMeasurement.Description, stimulusSource, measCond.WordListName);
        }

        private static double ParseSnr(short signalNoiseRationInDb) {
            if (signalNoiseRationInDb == InvalidLevel)
                return double.NaN;
            return signalNoiseRationInDb;
        }

        /// <summary>
        /// Only the stimulus channel's signal type is used. Four signal types collapse to PcAudio,
        /// and Unspecified or any unlisted value maps to Unspecified.
        /// </summary>
        private static StimulusSource ParseStimulusSource(IMeasCond measCond, bool channel1IsStimulus) {
            switch (channel1IsStimulus ? measCond.SignalType1 : measCond.SignalType2) {
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.SphRnd:
                    return StimulusSource.File;
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.SphOpn:
                    return StimulusSource.Mla;
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.Loudspk:
                    return StimulusSource.Loudspeaker;
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.DigitalAudioPlayback:
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.File:
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.Live:
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.PcLoudspk:
                    return StimulusSource.PcAudio;
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.Unspecified:
                default:
                    return StimulusSource.Unspecified;
            }
        }

        /// <summary>
        /// Missing device info yields a null device rather than an empty one.
        /// </summary>
        private static AudiometricDevice ParseAudiometricDevice(IDeviceInfo deviceInfo) {
            if (deviceInfo != null) {
                return new AudiometricDevice(deviceInfo.MakeModel, deviceInfo.SerialNumber, deviceInfo.DateOfLastCalibration);
            }
            return null;
        }

        /// <summary>
        /// The signal intensity uses the stimulus channel's dB weighting and the masking intensity
        /// uses the other channel's. The word count is cast to int, and the final argument is
        /// always NaN.
        /// </summary>
        private static SpeechPoint CreateMeasurement(IMeasCond measCond, ISpeechPoint point, bool channel1IsStimulus) {
            var response = GetResponse(point);
            var specialSignalApplied = GetSpecialSignalsApplied(measCond);
            return new SpeechPoint(GetSignalIntensity(point, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus), GetMaskingIntensity(point, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus), response, GetScorePct(point.ScorePercentage), (int)point.Words, specialSignalApplied, ParserHelper.CreateAmbientNoise(point.AmbientNoiseStatus), double.NaN);
        }

        /// <summary>
        /// Percent score passes through unscaled, so a stored 80 becomes 80.0.
        /// </summary>
        private static double GetScorePct(short pct) {
            return pct;
        }

        /// <summary>
        /// Catch, Nots, Unspecified and the three Skipped statuses all map to Unspecified, the same
        /// result as any unlisted status.
        /// </summary>
        private static Response GetResponse(ISpeechPoint point) {
            var status = point.Status;
            switch (status) {
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.NoResponse:
                    return Response.NoResponse;
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.TiMasked:
                    return Response.Masked;
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Ok:
                    return Response.Normal;
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Dep:
                    return Response.Discomfort;
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Catch:
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Nots:
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Unspecified:
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.Skipped:
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.SkippedNe:
                case BriteMex.Data.Audiogram.AudCommon.TPointStatus.SkippedDep:
                    return Response.Unspecified;
                default:
                    return Response.Unspecified;
            }
        }

        /// <summary>
        /// The result is BothEars when both channels use a special signal and NoEars when neither
        /// does. Exactly one channel being true leaves it null.
        /// </summary>
        private static SpecialSignals? GetSpecialSignalsApplied(IMeasCond measCond) {
            SpecialSignals? specialSignalApplied = null;

            var channel1UsesSpecialSignal = MeasCondHelper.IsChannel1StimulusSignal(measCond);
            var channel2UsesSpecialSignal = MeasCondHelper.IsChannel2StimulusSignal(measCond);

            if (channel1UsesSpecialSignal && channel2UsesSpecialSignal)
                specialSignalApplied = SpecialSignals.BothEars;

            if(!channel1UsesSpecialSignal && !channel2UsesSpecialSignal)
                specialSignalApplied = SpecialSignals.NoEars;

            return specialSignalApplied;
        }

        /// <summary>
        /// DbSl weighting gives HlRelative, and every other weighting gives Absolute.
        /// </summary>
        private static Intensity GetSignalIntensity(ISpeechPoint speechPoint, BriteMex.Data.Audiogram.AudCommon.TdBWeighting weighting, bool channel1IsStimulus) {
            Intensity.IntensityUnit unit =
                (weighting == BriteMex.Data.Audiogram.AudCommon.TdBWeighting.DbSl) ? Intensity.IntensityUnit.HlRelative : Intensity.IntensityUnit.Absolute;

            // The stimulus level comes from the stimulus channel, converted by ParserHelper; the
            // weighting passed in is that channel's.
            return new Intensity(channel1IsStimulus ? ParserHelper.GetIntensityInDb(speechPoint.Intensity1) : ParserHelper.GetIntensityInDb(speechPoint.Intensity2), unit);
        }

        private static Intensity GetMaskingIntensity(ISpeechPoint speechPoint, BriteMex.Data.Audiogram.AudCommon.TdBWeighting weighting, bool channel1IsStimulus) {
            Intensity.IntensityUnit unit =
                (weighting == BriteMex.Data.Audiogram.AudCommon.TdBWeighting.DbSl) ? Intensity.IntensityUnit.HlRelative : Intensity.IntensityUnit.Absolute;

            // Masking is read from the channel that is not the stimulus. If ParserHelper returns
            // NaN for it, the point gets a null masking Intensity instead of a NaN-valued one.
            var maskingIntensity = channel1IsStimulus ? ParserHelper.GetIntensityInDb(speechPoint.Intensity2) : ParserHelper.GetIntensityInDb(speechPoint.Intensity1);
            return  double.IsNaN(maskingIntensity) ? null : new Intensity(maskingIntensity, unit);
        }

        /// <summary>
        /// Material and word-list names are copied, and the sentence data is first copied into a
        /// List with ToList.
        /// </summary>
        private static SpeechSentence ParseInternalSentenceList(InternalSpeechSentenceList internalSpeechSentenceList) {
            return new SpeechSentence(internalSpeechSentenceList.MaterialName, internalSpeechSentenceList.WordListName, ParseSentenceList(internalSpeechSentenceList.SentenceDataList.ToList()));
        }

        /// <summary>
        /// Each sentence is copied field by field in input order; an empty input gives an empty
        /// result.
        /// </summary>
        private static IEnumerable<SpeechSentenceData> ParseSentenceList(List<BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceData> list) {
            List<SpeechSentenceData> parsedList = new List<SpeechSentenceData>();

            foreach(var sentence in list)
            {
                parsedList.Add(new SpeechSentenceData(sentence.HasBeenPresented, sentence.AreItemsIdentified, sentence.IsScoredAsAUnit, sentence.Sentence, sentence.ScoreCount, sentence.TotalCount));
            }
            return parsedList;
        }
    }
}
