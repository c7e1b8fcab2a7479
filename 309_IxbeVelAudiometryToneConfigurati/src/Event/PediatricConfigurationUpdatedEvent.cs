/*
 * Event reporting a pediatric setting for a tone configuration. It carries the configuration id as
 * AggregateId and the nullable 6 kHz flag, both serialized as data members.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event
{
    [DataContract]
    public class PediatricConfigurationUpdatedEvent : IEvent<ToneConfigurationId>
    {
        [DataMember]
        public ToneConfigurationId AggregateId { get; private set; }

        [DataMember]
        public bool? Enable6kHz { get; set; }

        public PediatricConfigurationUpdatedEvent(ToneConfigurationId ptaConfigurationId, bool? enable6KHz)
        {
            // The ptaConfigurationId parameter supplies the aggregate id.
            AggregateId = ptaConfigurationId;
            Enable6kHz = enable6KHz;
        }
    }
}
