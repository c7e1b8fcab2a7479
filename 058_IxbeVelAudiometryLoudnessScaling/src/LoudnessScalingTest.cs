/*
 * Data contract holding the sequence of loudness scaling measurements that make up one test.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    [KnownType(typeof (LoudnessScalingMeasurement))]
    public class LoudnessScalingTest
    {
        public LoudnessScalingTest(IEnumerable<LoudnessScalingMeasurement> measurements)
        {
            // The sequence is kept by reference, so a lazy query passed in is re-run on each
            // enumeration.
            Measurements = measurements;
        }

        [DataMember]
        public IEnumerable<LoudnessScalingMeasurement> Measurements { get; private set; }
    }
}
