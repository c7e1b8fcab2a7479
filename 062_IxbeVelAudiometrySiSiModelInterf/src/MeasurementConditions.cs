/*
 * Carries the ear under test and the transducer used for one measurement. The parameterless
 * constructor leaves both at their defaults, and the setters are protected, so only the class, a
 * subclass or a serializer can change them.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    [DataContract]
    public class MeasurementConditions
    {
        public MeasurementConditions()
        {
        }

        public MeasurementConditions(Ear targetEar, Transducer transducer)
        {
            TargetEar = targetEar;
            Transducer = transducer;
        }

        [DataMember]
        public Ear TargetEar { get; protected set; }

        [DataMember]
        public Transducer Transducer { get; protected set; }
    }
}
