/*
 * Turns one ear's stored loudness scaling records into a LoudnessScalingTest. ParseLoudnessScaling
 * hands the records to ParseMeasurements, which drops empty records. Each remaining record becomes
 * one measurement, built from its measurement settings (ParseConditions) and its per-frequency
 * functions (ParseMeasurementData). Each function's included and excluded points are merged into
 * one ScalingPoint list, with a flag marking the excluded ones. Source enum values with no match
 * are reported through debug.Fail and then replaced by a fallback, so parsing carries on instead
 * of stopping.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LoudnessScaling.DataUtil;


namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class LoudnessScalingParser
    {
        internal static LoudnessScalingTest ParseLoudnessScaling(IEnumerable<LoudnessScalingData> content, Ear ear, IDebug debug, ILogger logger)
        {
            return new LoudnessScalingTest(ParseMeasurements(content, ear, debug, logger));
        }

        private static IEnumerable<LoudnessScalingMeasurement> ParseMeasurements(IEnumerable<LoudnessScalingData> loudnessScalingDataCollection, Ear ear, IDebug debug, ILogger logger)
        {
            List<LoudnessScalingMeasurement> measurements = new List<LoudnessScalingMeasurement>();

            foreach (var loudnessScalingData in loudnessScalingDataCollection)
            {
                // Empty records are skipped, so the result can hold fewer measurements than the
                // input has records, and it can be an empty list.
                if (!loudnessScalingData.IsEmpty)
                {
                    measurements.Add(ParseMeasurement(loudnessScalingData, ear, debug, logger));
                }
            }

            // The logged count is taken after filtering, so it counts only non-empty records.
            logger.WriteVerbose($"No of measurements = {measurements.Count}");

            return measurements;
        }

        private static LoudnessScalingMeasurement ParseMeasurement(LoudnessScalingData item, Ear ear, IDebug debug, ILogger logger)
        {
            // The same ear is passed on to the conditions, where it decides both the Ear field
            // and, together with the aided condition, the aided Ears value.
            return new LoudnessScalingMeasurement(ParseConditions(item.LsMeasSettings, ear, debug), ParseMeasurementData(item, logger));
        }

        private static List<MeasurementPrFrequency> ParseMeasurementData(LoudnessScalingData source, ILogger logger)
        {
            List<MeasurementPrFrequency> items = new List<MeasurementPrFrequency>();

            foreach (LoudnessScalingFunction scalingFunction in source.LoudnessScalingFunctions)
            {
                // Each source function becomes exactly one entry, keeping its frequency and
                // comment. A function with no points still yields an entry with an empty point
                // list.
                items.Add(new MeasurementPrFrequency(scalingFunction.Frequency, scalingFunction.Comment, ParseScalingPoints(scalingFunction.IncludedData, scalingFunction.ExcludedData)));
            }

            logger.WriteVerbose($"No of frequencies = {items.Count}");
            return items;
        }
        private static IEnumerable<ScalingPoint> ParseScalingPoints(List<LoudnessScalingPoint> includedData, List<LoudnessScalingPoint> excludedData)
        {
            List<ScalingPoint> theData = new List<ScalingPoint>();

            // Included points are added first and excluded points after them, each group in source
            // order. Loudness is doubled on the way in, so a stored loudness of 7 becomes 14.
            // Intensity goes through ParserHelper.GetIntensityInDb.
            foreach (var lsFunction in includedData)
            {
                theData.Add(new ScalingPoint(ParserHelper.GetIntensityInDb(lsFunction.Intensity), lsFunction.Loudness*2 ,false));
            }
                   
            foreach (var lsFunction in excludedData)
            {
                // The third argument is true here, and this is the only way the model tells an
                // excluded point from an included one.
                theData.Add(new ScalingPoint(ParserHelper.GetIntensityInDb(lsFunction.Intensity), lsFunction.Loudness*2, true));
            }

            return theData;
        }

        private static MeasurementConditions ParseConditions(LsMeasCond source, Ear ear, IDebug debug)
        {
            // The transducer comes only from SignalOutput. The aided state comes from the Aided
            // condition combined with the ear being parsed.
            return new MeasurementConditions(ParseAidedEars(source.Aided, ear),
                                                ear,
                                                ParseMeasurementMethod(source.Method, debug),
                                                GetSignalType(source.SignalType, debug),
                                                ParserHelper.GetTransducer(source.SignalOutput));
        }
        
        /// <summary>
        /// Several source types collapse into one model type. Speech noise, sentences, words and
        /// running speech all become Speech. The pulsed types, click, the external inputs and
        /// calibration noise all become PureTone. An unlisted value calls debug.Fail and still
        /// returns PureTone, so a value is returned in every case.
        /// </summary>
        internal static SignalType GetSignalType(TSignalType signalType, IDebug debug)
        {
            switch (signalType)
            {
                case TSignalType.stPureTone: return SignalType.PureTone;
                case TSignalType.stWarble: return SignalType.Warble;
                case TSignalType.stNarrowBandNoise: return SignalType.NarrowBandNoise;
                case TSignalType.stWhiteNoise: return SignalType.WhiteNoise;
                case TSignalType.stSpeechNoise: return SignalType.Speech;
                case TSignalType.stPinkNoise: return SignalType.PinkNoise;
                case TSignalType.stICRA: return SignalType.IcraNoise;
                case TSignalType.stSentences: return SignalType.Speech;
                case TSignalType.stWords: return SignalType.Speech;
                case TSignalType.stMusic: return SignalType.Music;
                case TSignalType.stRunningSpeech: return SignalType.Speech;
                case TSignalType.stPulsedTone:
                case TSignalType.stPulsedWarble:
                case TSignalType.stPulsedNarrowBandNoise:
                case TSignalType.stClick:
                case TSignalType.stExternal1:
                case TSignalType.stExternal2:
                case TSignalType.stExternal3:
                case TSignalType.stCalibrationNoise:
                    return SignalType.PureTone;
                default:
                    debug.Fail("Unexpected value of signalType");
                    return SignalType.PureTone;
            }
        }

        private static Ears ParseAidedEars(THICondition aided, Ear ear)
        {
            // Only hicHA and hicCI mark the measured ear as aided. Every other condition gives
            // Ears.Unaided whatever the ear.
            if (aided == THICondition.hicHA || aided == THICondition.hicCI)
            {
                return EarsFromEar(ear);
            }
            return Ears.Unaided;
        }
        private static Ears EarsFromEar(Ear _ear)
        {
            // An ear value other than Left or Right falls through to Unaided, even when the aided
            // condition applies.
            switch (_ear)
            {
                case Ear.Left:
                    return Ears.Left;
                case Ear.Right:
                    return Ears.Right;
            }
            return Ears.Unaided;
        }

        private static MeasurementMethod ParseMeasurementMethod(LoudnessScalingMethod method, IDebug debug)
        {
            // An unlisted method calls debug.Fail and falls back to ISO8253261.
            switch (method)
            {
                case LoudnessScalingMethod.ISO8253261: return MeasurementMethod.ISO8253261;
                case LoudnessScalingMethod.LMC: return MeasurementMethod.LMC;
                case LoudnessScalingMethod.DDMS: return MeasurementMethod.DDMS;
                case LoudnessScalingMethod.UCL: return MeasurementMethod.UCL;
                case LoudnessScalingMethod.UncomfLoudness: return MeasurementMethod.UncomfortableLoudness;
                case LoudnessScalingMethod.AdaptiveCategoricalProcedure: return MeasurementMethod.AdaptiveCategoricalProcedure;
                default:
                    debug.Fail("Unexpecyted value of method");
                    return MeasurementMethod.ISO8253261;
            }
        }
    }
}
