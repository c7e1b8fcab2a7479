/*
 * A transducer fixed to the Unknown type; callers supply only its identifier.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public sealed class UnknownTransducer : Transducer
    {
        public UnknownTransducer(string transducerIdentifier)
            : base(transducerIdentifier, TransducerType.Unknown)
        {
        }
    }
}
