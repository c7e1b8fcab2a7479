/*
 * Groups the ablb points measured at one frequency into a serializable data contract whose values
 * outside code can read but not set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.AblbModel.Interface 
{
    [DataContractAttribute]
    public class AblbCollection
    {
        public AblbCollection(int frequency, IEnumerable<AblbPoint> points)
        {
            Frequency = frequency;
            // The sequence is kept as passed, without copying.
            Points = points;
        }

        [DataMember]
        public int Frequency { get; private set; }

        [DataMember]
        public IEnumerable<AblbPoint> Points { get; private set; }
    }
}
