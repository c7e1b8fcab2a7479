/*
 * Tags a curve measurement with the standard sweep it came from; level, frequency, gain flag and
 * points go to the CurveMeasurement constructor.
 */
using System.Collections.Generic;
using IxbeVel.Hit.Interface;

using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    [DataContract]
    public class StandardSweepMeasurement : CurveMeasurement
    {
        /// <summary>
        /// Only the constructor and deserialization assign this.
        /// </summary>
        [DataMember]
        public StandardSweepTestType SweepType { get; private set; }

        public StandardSweepMeasurement(double signalLevel, double signalFrequency, bool isGainMeasurement, IEnumerable<MeasurementPoint> curve, StandardSweepTestType sweepType) : 
            base(signalLevel, signalFrequency, isGainMeasurement, curve)
        {
            SweepType = sweepType;
        }
    }
}
