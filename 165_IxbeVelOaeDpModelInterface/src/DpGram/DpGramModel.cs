/*
 * Defines DpGramRId and DpGramLId, two AggregateId subclasses built from a Guid. Each accepts a
 * given Guid, or gets a fresh one from Guid.NewGuid through either the parameterless constructor
 * or CreateId, which give the same result.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Interface.DpGram
{
    public class DpGramRId : AggregateId
    {
        public DpGramRId() : base(Guid.NewGuid())
        {
        }

        public DpGramRId(Guid id) : base(id)
        {
        }

        public static DpGramRId CreateId()
        {
            return new DpGramRId(Guid.NewGuid());
        }
    }
    public class DpGramLId : AggregateId
    {
        public DpGramLId() : base(Guid.NewGuid())
        {
        }

        public DpGramLId(Guid id) : base(id)
        {
        }

        public static DpGramLId CreateId()
        {
            return new DpGramLId(Guid.NewGuid());
        }
    }
}
