/*
 * Converts the tone part of an audio measurement into the tone model. ParseTone combines the tone
 * audiogram tests, the audiometry method, device info, test reliability, and pediatric data, which
 * PediatricParser parses using the debug service. As in speech parsing,
 * ParserHelper.Channel1IsStimulus picks for each audiogram which channel's fields give the
 * stimulus values and which give the masking values. Raw intensities are shorts in tenths of a dB,
 * with InvalidLevel as the no-value marker; they are divided by 10, and the marker becomes NaN or,
 * for masking, a missing Intensity. Audiograms whose measurement type is not HL, UL or LMCL are
 * skipped.
 */
using System.Collections.Generic;
using System.Linq;

using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Enums;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

using AudCommon=BriteMex.Data.Audiogram.AudCommon;
using TonePoint = IxbeVel.Audiometry.ToneModel.Interface.Measurements.TonePoint;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class ToneParser {
        /// <summary>
        /// No-value marker for the tenth-dB level fields; GetLevel and the intensity methods
        /// compare against it before dividing by 10.
        /// </summary>
        private const short InvalidLevel = -32767;

        internal static Tone ParseTone(IAudioMeasurement measurementData, IDebug debug) {
            // Each part is parsed independently and passed to the Tone constructor in this order.
            var toneData = new Tone(ParseToneAudiograms(measurementData.Tone), ParseAudMethod(measurementData.AudMethod),
                ParseAudiometricDevice(measurementData.Tone.DeviceInfo), ParseTestReliability(measurementData.Reliability),
                PediatricParser.ParsePediatric(measurementData.PediatricResponseData, debug));

            return toneData;
        }

        private static List<ToneTest> ParseToneAudiograms(IToneMeasurements audiograms) {
            var tests = new List<ToneTest>();

            if (audiograms?.AudiogramList != null) {
                foreach (var toneAudiogram in audiograms.AudiogramList) {
                    var channel1IsStimulus = ParserHelper.Channel1IsStimulus(toneAudiogram.MeasCond);
                    LevelType levelType;
                    // Only Hl, Ul and Lmcl measurement types continue, and any other type skips
                    // the audiogram.
                    if (!ParseMeasurementType(toneAudiogram.MeasCond.ToneMeasurementType, out levelType))
                        continue;
                    var measCond = GetMeasurementConditions(toneAudiogram.MeasCond, channel1IsStimulus, levelType);
                    // The points are mapped lazily, so CreateTonePoint runs when the sequence is
                    // enumerated; channel1IsStimulus is captured per audiogram.
                    var measurements = toneAudiogram.Curve.Select(x => CreateTonePoint(toneAudiogram.MeasCond, x, channel1IsStimulus));
                    // The test's transducer type is taken from the conditions just built, so it
                    // reflects the stimulus channel's output and transducer.
                    var test = new ToneTest(measCond, measurements, measCond.TransducerType);
                    tests.Add(test);
                }
            }

            return tests;
        }

        /// <summary>
        /// Maps each listed method to the model value of the same name, and any other value to
        /// Unspecified.
        /// </summary>
        private static ToneAudiogramType ParseAudMethod(AudCommon.ToneAudiogramType toneAudiogramType) {
            switch (toneAudiogramType) {
                case AudCommon.ToneAudiogramType.SisiL:
                    return ToneAudiogramType.SisiL;
                case AudCommon.ToneAudiogramType.SisiR:
                    return ToneAudiogramType.SisiR;
                case AudCommon.ToneAudiogramType.TwoAttempt:
                    return ToneAudiogramType.TwoAttempt;
                case AudCommon.ToneAudiogramType.TwoAttemptRaising:
                    return ToneAudiogramType.TwoAttemptRaising;
                case AudCommon.ToneAudiogramType.TwoAttemptLowering:
                    return ToneAudiogramType.TwoAttemptLowering;
                case AudCommon.ToneAudiogramType.TwoAttemptHigherThreshold:
                    return ToneAudiogramType.TwoAttemptHigherThreshold;
                case AudCommon.ToneAudiogramType.Ucl:
                    return ToneAudiogramType.Ucl;
                case AudCommon.ToneAudiogramType.Lcl:
                    return ToneAudiogramType.Lcl;
                case AudCommon.ToneAudiogramType.Normal:
                    return ToneAudiogramType.Normal;
                case AudCommon.ToneAudiogramType.FixedLevel:
                    return ToneAudiogramType.FixedLevel;
                default:
                    return ToneAudiogramType.Unspecified;
            }
        }

        /// <summary>
        /// levelType is preset so the out parameter is assigned even when false is returned for an
        /// unsupported type.
        /// </summary>
        private static bool ParseMeasurementType(ToneMeasurementType toneMeasurementType, out LevelType levelType) {
            levelType = LevelType.HearingLevel;
            switch (toneMeasurementType) {
                case ToneMeasurementType.Hl:
                    levelType = LevelType.HearingLevel;
                    break;
                case ToneMeasurementType.Ul:
                    levelType = LevelType.UncomfortableLoudnessLevel;
                    break;
                case ToneMeasurementType.Lmcl:
                    levelType = LevelType.LoudnessMatchedComfortLevel;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the speech conditions, only the stimulus ear is recorded here, not a masking ear.
        /// </summary>
        private static MeasurementConditions GetMeasurementConditions(IMeasCond measCond, bool channel1IsStimulus, LevelType levelType) {
            var aidedCondition = ParserHelper.GetAidedCondition(channel1IsStimulus ? measCond.Condition1 : measCond.Condition2, measCond.HIDescr);
            var transducer = ParserHelper.GetTransducer(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                channel1IsStimulus ? measCond.TransType1 : measCond.TransType2);

            return new MeasurementConditions(ParserHelper.GetEar(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2),
                transducer, aidedCondition, levelType);
        }

        /// <summary>
        /// The primary and secondary status both go through GetResponse, and both frequencies are
        /// passed through unchanged.
        /// </summary>
        private static TonePoint CreateTonePoint(IMeasCond measCond, ITonePoint point, bool channel1IsStimulus) {
            // Secondary intensity and masking threshold always use channel 1's weighting,
            // whichever channel is the stimulus. Signal and masking use the weighting of the
            // channel they are read from.
            return new TonePoint(GetResponse(point.Status), point.Freq1,
                GetSignalIntensity(point, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus), point.Freq2,
                GetMaskingIntensity(point, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus), GetResponse(point.StatusSecondary),
                GetIntensity(point.IntensitySecondary, measCond.dBWeighting1), GetIntensity(point.MaskingThreshold, measCond.dBWeighting1),
                ParserHelper.CreateAmbientNoise(point.AmbientNoiseStatus)
            );
        }


        /// <summary>
        /// Always returns an Intensity; an invalid raw value gives a NaN level rather than null.
        /// For example, 255 with DbSl weighting becomes 25.5 HlRelative.
        /// </summary>
        private static Intensity GetIntensity(short db10, AudCommon.TdBWeighting weighting) {
            return new Intensity(GetLevel(db10), GetUnit(weighting));
        }

        /// <summary>
        /// The raw value is in tenths of a dB: 455 becomes 45.5, and -32767 becomes NaN.
        /// </summary>
        private static double GetLevel(short db10) {
            if (db10 == InvalidLevel)
                return double.NaN;
            return db10/10.0;
        }

        private static Intensity.IntensityUnit GetUnit(AudCommon.TdBWeighting weighting) {
            return weighting == AudCommon.TdBWeighting.DbSl ? Intensity.IntensityUnit.HlRelative : Intensity.IntensityUnit.Absolute;
        }

        /// <summary>
        /// Reads the channel that is not the stimulus. For example, with channel 1 as stimulus, an
        /// Intensity2 of 300 gives 30.0, while an Intensity2 equal to InvalidLevel gives null, so
        /// the point has no masking.
        /// </summary>
        private static Intensity GetMaskingIntensity(ITonePoint tonePoint, AudCommon.TdBWeighting weighting, bool channel1IsStimulus) {
            var unit = weighting == AudCommon.TdBWeighting.DbSl ? Intensity.IntensityUnit.HlRelative : Intensity.IntensityUnit.Absolute;

            var maskingIntensity = channel1IsStimulus ? 
                (tonePoint.Intensity2 != InvalidLevel ? tonePoint.Intensity2/10.0 : double.NaN)
                : (tonePoint.Intensity1 != InvalidLevel ? tonePoint.Intensity1/10.0 : double.NaN);
            if (double.IsNaN(maskingIntensity))
                return null;
            return new Intensity(maskingIntensity, unit);
        }

        /// <summary>
        /// Catch, Nots, Unspecified and all Skipped statuses map to Unspecified, as does any
        /// unlisted status.
        /// </summary>
        private static Response GetResponse(AudCommon.TPointStatus status) {
            switch (status) {
                case AudCommon.TPointStatus.NoResponse:
                    return Response.NoResponse;
                case AudCommon.TPointStatus.TiMasked:
                    return Response.Masked;
                case AudCommon.TPointStatus.Ok:
                    return Response.Normal;
                case AudCommon.TPointStatus.Dep:
                    return Response.Discomfort;
                case AudCommon.TPointStatus.Catch:
                case AudCommon.TPointStatus.Nots:
                case AudCommon.TPointStatus.Unspecified:
                case AudCommon.TPointStatus.Skipped:
                case AudCommon.TPointStatus.SkippedNe:
                case AudCommon.TPointStatus.SkippedDep:
                    return Response.Unspecified;
                default:
                    return Response.Unspecified;
            }
        }

        /// <summary>
        /// Reads the stimulus channel and never returns null; an invalid raw value yields an
        /// Intensity with a NaN level.
        /// </summary>
        private static Intensity GetSignalIntensity(ITonePoint tonePoint, AudCommon.TdBWeighting weighting, bool channel1IsStimulus) {
            var unit = weighting == AudCommon.TdBWeighting.DbSl ? Intensity.IntensityUnit.HlRelative : Intensity.IntensityUnit.Absolute;
            return new Intensity(channel1IsStimulus ? 
                (tonePoint.Intensity1 != InvalidLevel ? tonePoint.Intensity1/10.0 : double.NaN) 
                : (tonePoint.Intensity2 != InvalidLevel ? tonePoint.Intensity2/10.0 : double.NaN), unit);
        }

        /// <summary>
        /// Missing device info gives a null device.
        /// </summary>
        private static AudiometricDevice ParseAudiometricDevice(IDeviceInfo deviceInfo) {
            if (deviceInfo != null) {
                return new AudiometricDevice(deviceInfo.MakeModel, deviceInfo.SerialNumber, deviceInfo.DateOfLastCalibration);
            }
            return null;
        }

        /// <summary>
        /// Yes, No and Doubtful map across by name, and every other result becomes Unspecified.
        /// </summary>
        private static Reliability ParseTestReliability(ReliabilityResult reliabilityResult) {
            switch (reliabilityResult) {
                case ReliabilityResult.Yes:
                    return Reliability.Yes;
                case ReliabilityResult.No:
                    return Reliability.No;
                case ReliabilityResult.Doubtful:
                    return Reliability.Doubtful;
                default:
                    return Reliability.Unspecified;
            }
        }
    }
}
