/*
 * Carries the speech-test subset of measurement conditions as nullable values and converts between
 * that subset and a MeasurementSettings. The explicit cast reads these fields from the MeasCond of
 * a settings object. GetDeltaMeasurementSettings writes them back into a new settings object, so
 * these are the only fields this class sets there.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public class SpeechTypeMeasurementSettings
    {
        public SpeechTypeMeasurementSettings(
            SpeechMeasurementType? speechMeasurementType,
            short? speechMeasurementSNR,
            SnrMode? speechMeasurementSnrMode,
            THICondition? condition,
            int? index,
            SpeechStimulusSource? speechStimulusSourceSelection)
        {
            SpeechMeasurementType = speechMeasurementType;
            SpeechMeasurementSNRinDB = speechMeasurementSNR;
            SpeechMeasurementSnrMode = speechMeasurementSnrMode;
            Condition = condition;
            Index = index;
            SpeechStimulusSourceSelection = speechStimulusSourceSelection;
        }


        public MeasurementSettings GetDeltaMeasurementSettings()
        {
            // The settings object is built with false and then given only the speech fields, so it
            // carries just this subset; null values pass through unchanged.
            var deltaMs = new MeasurementSettings(false);

            deltaMs.MeasCond.SpeechMeasurementType = SpeechMeasurementType;
            deltaMs.MeasCond.SpeechMeasurementSNRinDB = SpeechMeasurementSNRinDB;
            deltaMs.MeasCond.SpeechMeasurementSnrMode = SpeechMeasurementSnrMode;
            // One condition feeds both slots. Round trip: settings with Condition1 A and
            // Condition2 B cast to Condition A, and the delta then holds A in both slots.
            deltaMs.MeasCond.Condition1 = deltaMs.MeasCond.Condition2 = Condition;
            deltaMs.MeasCond.Index = Index;
            deltaMs.MeasCond.SpeechStimulusSourceSelection = SpeechStimulusSourceSelection;
            return deltaMs;
        }

        public SpeechMeasurementType? SpeechMeasurementType { get; set; }
        public short? SpeechMeasurementSNRinDB { get; set; }
        public SnrMode? SpeechMeasurementSnrMode { get; set; }
        public THICondition? Condition { get; set; }
        public int? Index { get; set; }
        public SpeechStimulusSource? SpeechStimulusSourceSelection { get; set; }

        /// <summary>
        /// Only Condition1 is read, so Condition2 is dropped.
        /// </summary>
        public static explicit operator SpeechTypeMeasurementSettings(MeasurementSettings measSettings)
        {
            return new SpeechTypeMeasurementSettings(
                measSettings.MeasCond.SpeechMeasurementType,
                measSettings.MeasCond.SpeechMeasurementSNRinDB,
                measSettings.MeasCond.SpeechMeasurementSnrMode,
                measSettings.MeasCond.Condition1,
                measSettings.MeasCond.Index,
                measSettings.MeasCond.SpeechStimulusSourceSelection);
        }

    }
}
