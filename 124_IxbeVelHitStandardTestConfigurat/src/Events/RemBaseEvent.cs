/*
 * Abstract data-contract base for configuration events. It stores the aggregate id as a serialized
 * member, so every derived event carries it.
 */
using System.Runtime.Serialization;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events
{
	[DataContract]
    public abstract class RemBaseEvent<T> : IEvent<T> where T : AggregateId
	{
		[DataMember]
	    public T AggregateId { get; protected set;  }

	    protected RemBaseEvent(T aggregateId)
	    {
	        AggregateId = aggregateId;
	    }
	}
}
