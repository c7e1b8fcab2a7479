/*
 * Defines DpIoRId and DpIoLId, two AggregateId subclasses that wrap a Guid. Each takes a given
 * Guid, or gets a new one from Guid.NewGuid through either the parameterless constructor or the
 * static CreateId.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Interface.DpIo
{
    public class DpIoRId : AggregateId
    {
        public DpIoRId() : base(Guid.NewGuid())
        {
        }

        public DpIoRId(Guid id) : base(id)
        {
        }

        public static DpIoRId CreateId()
        {
            return new DpIoRId(Guid.NewGuid());
        }
    }
    public class DpIoLId : AggregateId
    {
        public DpIoLId() : base(Guid.NewGuid())
        {
        }

        public DpIoLId(Guid id) : base(id)
        {
        }

        public static DpIoLId CreateId()
        {
            return new DpIoLId(Guid.NewGuid());
        }
    }
}
