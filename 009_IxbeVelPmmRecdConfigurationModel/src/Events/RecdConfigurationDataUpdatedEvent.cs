/*
 * Records that a configuration aggregate's overlay settings have changed, carrying the aggregate's
 * id and the new overlay, but no transaction id.
 */
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdConfigurationModel.Interface.Events
{
    [DataContract]
    public class RecdConfigurationDataUpdatedEvent : IEvent<RecdConfigurationId>
    {
        [DataMember]
        public RecdConfigurationId AggregateId { get; private set; }

        [DataMember]
        public RecdOverlayConfiguration Overlay { get; private set; }


        /// <summary>
        /// Stores both arguments as given and does not reject a null overlay.
        /// </summary>
        public RecdConfigurationDataUpdatedEvent(RecdConfigurationId recdConfigurationId, RecdOverlayConfiguration overlayConfiguration) {
            AggregateId = recdConfigurationId;
            Overlay = overlayConfiguration;
        }

    }
}
