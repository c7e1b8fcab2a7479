/*
 * The right-ear counterpart of NoiseReductionLId. Each constructor reaches the base with
 * Ear.Right, and both CreateId and the parameterless constructor draw a new Guid.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    [DataContract]
    public class NoiseReductionRId : ModelIdWithEarSide
    {
        public NoiseReductionRId() : this(Guid.NewGuid())
        {
        }

        public NoiseReductionRId(Guid guid) : base(guid, Ear.Right)
        {
        }

        public static NoiseReductionRId CreateId()
        {
            return new NoiseReductionRId();
        }
    }
}
