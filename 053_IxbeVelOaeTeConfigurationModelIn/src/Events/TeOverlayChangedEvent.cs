/*
 * Records that the overlay setting changed, holding the aggregate id and the new overlay; no
 * transaction id is included.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Events {

    [DataContract]
    public class TeOverlayChangedEvent : IEvent<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TeOverlay Overlay { get; private set; }


        /// <summary>
        /// Keeps the overlay reference given, without cloning it.
        /// </summary>
        public TeOverlayChangedEvent(TeConfigurationId configurationId, TeOverlay overlay) {
            AggregateId = configurationId;
            Overlay = overlay;
        } // constructor


    } // TeOverlayChangedEvent

} // namespace
