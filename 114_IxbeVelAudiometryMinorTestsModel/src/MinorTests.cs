/*
 * Bundles the five minor audiometry test results (Weber, multi-frequency Weber, Rinne, Stenger and
 * tone decay) into one data contract. Each property has a private setter, so code can only fill
 * them through the five-argument constructor or through data contract deserialization.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class MinorTests
    {
        [DataMember]
        public Weber Weber { get; private set; }

        [DataMember]
        public MultiWeber MultiWeber { get; private set; }

        [DataMember]
        public Rinne Rinne { get; private set; }

        [DataMember]
        public Stenger Stenger { get; private set; }

        [DataMember]
        public ToneDecay ToneDecay { get; private set; }

        /// <summary>
        /// Leaves all five test properties null.
        /// </summary>
        public MinorTests()
        { }

        public MinorTests(Weber weber,
                          MultiWeber multiWeber,
                          Rinne rinne,
                          Stenger stenger,
                          ToneDecay toneDecay)
        {
            Weber = weber;
            MultiWeber = multiWeber;
            Rinne = rinne;
            Stenger = stenger;
            ToneDecay = toneDecay;
        }
    }
}
