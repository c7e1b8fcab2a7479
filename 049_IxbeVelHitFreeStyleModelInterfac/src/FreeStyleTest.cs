/*
 * Holds one free-style measurement. CurveMeasurement holds the level, frequency, gain flag and
 * curve points, and this type adds the setup used and a free-text comment.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleTest : CurveMeasurement
    {
        [DataMember]
        public FreeStyleTestSetup MeasurementSetup { get; private set; }

        [DataMember]
        public string Comment { get; private set; }

        public FreeStyleTest(FreeStyleTestSetup measurementSetup, double signalLevel, double signalFrequency,
            bool isIsGainMeasurement, IEnumerable<MeasurementPoint> curve, string comment) : base(signalLevel, signalFrequency, isIsGainMeasurement, curve)
        {
            // Both values are stored exactly as passed, with no null check.
            MeasurementSetup = measurementSetup;
            Comment = comment;
        }
    }
}
