/*
 * Data contract for the results at one test frequency: the frequency, a free-text comment and the
 * scaling points measured there.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    [KnownType(typeof(ScalingPoint))]
    public class MeasurementPrFrequency
    {
        public MeasurementPrFrequency(int frequency, string comment, IEnumerable<ScalingPoint> point)
        {
            // Values are stored as given, and this class sets no unit or range for the integer
            // frequency.
            Frequency = frequency;
            Comment = comment;
            ScalingPoints = point;
        }

        [DataMember]
        public int Frequency { get; private set; }
        
        [DataMember]
        public string Comment { get; private set; }
        
        [DataMember]
        public IEnumerable<ScalingPoint> ScalingPoints { get; private set; }
    }
}
