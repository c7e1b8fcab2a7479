/*
 * Identifies a left-ear noise reduction model. Every constructor passes Ear.Left to
 * ModelIdWithEarSide, with a fresh Guid whenever none is supplied.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    [DataContract]
    public class NoiseReductionLId : ModelIdWithEarSide
    {
        public NoiseReductionLId() : this(Guid.NewGuid())
        {
        }

        public NoiseReductionLId(Guid guid) : base(guid, Ear.Left)
        {
        }

        public static NoiseReductionLId CreateId()
        {
            return new NoiseReductionLId(Guid.NewGuid());
        }
    }
}
