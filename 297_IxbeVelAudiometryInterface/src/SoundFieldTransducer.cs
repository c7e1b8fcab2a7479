/*
 * A transducer fixed to the SoundField type; only its identifier is set per instance.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public sealed class SoundFieldTransducer : Transducer
    {
        public SoundFieldTransducer(string transducerIdentifier)
            : base(transducerIdentifier, TransducerType.SoundField)
        {
        }
    }
}
