/*
 * Data contract pairing one set of measurement conditions with the per-frequency results taken
 * under them, declaring those nested types as known types for serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    [KnownType(typeof (MeasurementConditions))]
    [KnownType(typeof (MeasurementPrFrequency))]
    public class LoudnessScalingMeasurement
    {
        public LoudnessScalingMeasurement(MeasurementConditions condition, List<MeasurementPrFrequency> frequency)
        {
            MeasurementConditions = condition;
            // The caller's list is kept by reference, so later changes to that list show through
            // MeasurementData.
            MeasurementData = frequency;
        }

        [DataMember]
        public MeasurementConditions MeasurementConditions { get; private set; }

        [DataMember]
        public IEnumerable<MeasurementPrFrequency> MeasurementData { get; private set; }
    }
}
