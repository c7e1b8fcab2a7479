/*
 * Records the ear and transducer used for a measurement, and also serializes the transducer's
 * type.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.AblbModel.Interface
{
    [DataContractAttribute]
    public class MeasurementConditions
    {
        public MeasurementConditions(Ear ear, Transducer transducer)
        {
            Ear = ear;
            Transducer = transducer;
        }

        [DataMember]
        public Ear Ear { get; private set; }

        [DataMember]
        public Transducer Transducer { get; private set; }

        /// <summary>
        /// This value is read from Transducer each time, so reading it throws when Transducer is
        /// null. The empty setter lets the serializer accept the member and discards any incoming
        /// value.
        /// </summary>
        [DataMember]
        public Transducer.TransducerType TransducerType
        {
            get { return Transducer.Type; }
            private set { }
        }
    }
}
