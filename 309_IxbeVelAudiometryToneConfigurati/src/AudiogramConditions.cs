/*
 * Pair of nullable audiogram settings, the aided condition and the transducer type, serialized as
 * a data contract and set only by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    [DataContract]
    public class AudiogramConditions : ICloneable
    {
        public AudiogramConditions(AudiogramAidedCondition? audiogramAidedCondition, AudiogramTransducerType? transducerType)
        {
            Condition = audiogramAidedCondition;
            TransducerType = transducerType;
        }

        [DataMember]
        public AudiogramAidedCondition? Condition { get; private set; }

        [DataMember]
        public AudiogramTransducerType? TransducerType { get; private set; }

        public object Clone()
        {
            // Both values are nullable value types, so the copy shares no state with this
            // instance.
            return new AudiogramConditions(Condition, TransducerType);
        }
    }
}
