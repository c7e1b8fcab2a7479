/*
 * Defines an event type, generic over the aggregate id type, that carries only that id into the
 * shared EventBase constructor.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.DataController.Interface
{
    public class ActiveModelChangedEvent<TId> : IxbeVel.Immittance.Interface.EventBase<TId> where TId : AggregateId
    {
        public ActiveModelChangedEvent(TId aggregateId) : base(aggregateId, new Guid())
        {
        }
    }
}
