/*
 * Serializable event that names the ReorConfigurationId of the updated configuration, and nothing
 * more.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Pmm.ReorConfigurationModel.Interface.Event
{
    [DataContract]
    public class ReorConfigurationUpdatedEvent : IEvent<ReorConfigurationId>
    {
        [DataMember]
        public ReorConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// The configurationId argument is stored as the event's AggregateId.
        /// </summary>
        public ReorConfigurationUpdatedEvent( ReorConfigurationId configurationId )
        {
            AggregateId = configurationId;
        }
    }
}
