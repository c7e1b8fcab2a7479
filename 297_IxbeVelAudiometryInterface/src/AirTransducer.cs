using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    /// <summary>
    /// Air-conducted transducer that adds the physical kind to the base identity.
    /// </summary>
    [DataContract]
    public sealed class AirTransducer : Transducer
    {
        [DataMember]
        public AirTransducerType Transducer { get; private set; }

        [DataContract]
        public enum AirTransducerType
        {
            [EnumMember]
            SupraAural,
            [EnumMember]
            CircumAural,
            [EnumMember]
            Insert,
            [EnumMember]
            Unknown,

            // The transfer functions of the audiometer data, by the transducers they belong to
            transFunctionID_0 = SupraAural,
            transFunctionID_1 = CircumAural,
            transFunctionID_2 = Insert,
            transFunctionID_3 = Unknown
        }

        public AirTransducer(string transducerIdentifier, AirTransducerType transducer)
            : base(transducerIdentifier, TransducerType.Air)
        {
            Transducer = transducer;
        }

        /// <summary>
        /// Appends the kind after the base fields, so transducers differing only in kind compare
        /// unequal.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            var reflectedObject = new List<object>();
            reflectedObject.AddRange(base.Reflect());
            reflectedObject.Add(Transducer);
            return reflectedObject;
        }
    }
}
