/*
 * Typed aggregate identifier that wraps a Guid through AggregateId. The parameterless constructor
 * and CreateId each make a fresh random Guid, while the Guid overload restores a known one.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    public sealed class SiSiId : AggregateId
    {
        public SiSiId()
            : base(Guid.NewGuid())
        {
        }

        public SiSiId(Guid id)
            : base(id)
        {
        }

        public static SiSiId CreateId()
        {
            return new SiSiId();
        }
    }
}
