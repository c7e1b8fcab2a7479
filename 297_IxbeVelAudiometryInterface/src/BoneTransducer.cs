/*
 * A transducer fixed to the Bone type; only its identifier varies between instances.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public sealed class BoneTransducer : Transducer
    {
        public BoneTransducer(string transducerIdentifier)
            : base(transducerIdentifier, TransducerType.Bone)
        {
        }
    }
}
