/*
 * Builds a new one-element list on each call: a SpeechMeasurement whose MeasCond is set up for CST
 * by MeasurementSettingsUnitTestFactory and whose curve holds one default SpeechPoint.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class SpeechMeasurementFactory
    {
        public static List<SpeechMeasurement> GetMeasurements()
        {
            var speechMeasurement = new SpeechMeasurement();
            MeasurementSettingsUnitTestFactory.UpdateMeasCond(speechMeasurement.MeasCond, SpeechMeasurementType.CST);
            speechMeasurement.Curve.Add(new SpeechPoint());
            return new List<SpeechMeasurement>
            {
                speechMeasurement
            };
        }
    }
}
