/*
 * Records that the overlay settings of the SE configuration aggregate were updated, holding the
 * overlay reference exactly as it was given.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeOverlayUpdatedEvent : IEvent<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public ISeOverlay Overlay { get; private set;}

        public SeOverlayUpdatedEvent(SeConfigurationId configurationId, ISeOverlay overlay)
        {
            this.AggregateId = configurationId;
            this.Overlay = overlay;
        }
    }
}
