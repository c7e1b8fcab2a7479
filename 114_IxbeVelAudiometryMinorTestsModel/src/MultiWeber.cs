/*
 * Holds Weber results at several frequencies as a sequence of points, each with its own frequency
 * and result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class MultiWeber
    {
        [DataMember]
        public IEnumerable<WeberPoint> Points { get; private set; }

        public MultiWeber()
        { }

        public MultiWeber(IEnumerable<WeberPoint> points)
        {
            // The sequence is stored as passed and is not checked, so it may be null.
            Points = points;
        }
    }
}
