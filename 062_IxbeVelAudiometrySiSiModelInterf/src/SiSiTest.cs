/*
 * Holds a whole test: its measurements plus free-text comments for the left and right sides.
 * Measurements are copied into a list when the object is built, and all members have protected
 * setters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    [DataContract]
    public class SiSiTest
    {
        public SiSiTest()
        {
        }

        public SiSiTest(IEnumerable<SiSiMeasurement> measurements, string commentLeft, string commentRight)
        {
            // ToList takes a snapshot, so a query passed in runs once and later changes to its
            // source are not seen; null stays null rather than becoming an empty list.
            Measurements = measurements != null ? measurements.ToList() : null;
            CommentLeft = commentLeft;
            // The two comments are stored as given and may be null.
            CommentRight = commentRight;
        }

        [DataMember]
        public IEnumerable<SiSiMeasurement> Measurements { get; protected set; }

        [DataMember]
        public string CommentLeft { get; protected set; }

        [DataMember]
        public string CommentRight { get; protected set; }
        
    }
}
