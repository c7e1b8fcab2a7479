/*
 * Abstract data-contract base for events that stores the aggregate id given at construction; that
 * id is the only member marked for serialization.
 */
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    [DataContract]
    public abstract class EventBase<TModelId> : IEvent<TModelId>
        where TModelId : AggregateId
    {
        public EventBase(TModelId aggregateId)
        {
            AggregateId = aggregateId;
        }

        [DataMember]
        public TModelId AggregateId { get; private set; }
    }
}
