/*
 * Serializable event that records a new SPL output range for a configuration aggregate. The
 * constructor passes configurationId on as the AggregateId stored in RemBaseEvent.
 */
using System;
using System.Runtime.Serialization;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events
{
	[DataContract]
    public class InputOutputConfigurationUpdatedEvent<T> : RemBaseEvent<T>, IEvent<T>
        where T : AggregateId
    {
        [DataMember]
        public Range SplOutRange { get; private set; }

        public InputOutputConfigurationUpdatedEvent(T configurationId, Range splOutputRange) : base(configurationId)
        {
            SplOutRange = splOutputRange;
        }
    }
}
