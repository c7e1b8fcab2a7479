/*
 * Provides the base for domain events: an aggregate id constrained to AggregateId plus a Guid
 * event id. Both are DataContract members whose private setters the serializer can still fill.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
    [DataContract]
    public class EventBase<T> : IEvent<T> where T : AggregateId
    {
        [Obsolete]
        public EventBase()
        {
        }

        /// <summary>
        /// When id is omitted it stays default(Guid); no new Guid is generated here.
        /// </summary>
        public EventBase(T aggregateId, Guid id = default(Guid))
        {
            AggregateId = aggregateId;
            Id = id;
        }

        [DataMember]
        public T AggregateId { get; private set; }

        [DataMember]
        public Guid Id { get; private set; }
    }
}
