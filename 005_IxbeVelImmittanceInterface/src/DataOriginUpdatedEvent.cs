/*
 * Defines a sealed event that reports a new data origin for an aggregate, adding only that value
 * to what EventBase already carries.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
    public sealed class DataOriginUpdatedEvent<TModelId> : EventBase<TModelId>
        where TModelId : AggregateId
    {
        public DataOriginUpdatedEvent(TModelId aggregateId, DataOrigin dataOrigin, Guid id = new Guid())
            : base(aggregateId, id)
        {
            DataOrigin = dataOrigin;
        }

        public DataOrigin DataOrigin { get; private set; }
    }
}
