/*
 * Records that the overlay settings of the DP-gram configuration were replaced, carrying the
 * complete new set of flags.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Occurs when OverlyData is updated 
    /// </summary>
    public class DpGraphOverlayDataUpdatedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        /// <summary>
        /// All overlay flags come as one object, so a handler sees the full state rather than only
        /// the flag that changed.
        /// </summary>
        public OverlayConfiguration OverlayConfiguration { get; private set; }

        public DpGraphOverlayDataUpdatedEvent(DpGramConfigurationId configurationId, OverlayConfiguration overlayConfiguration)
        {
            this.AggregateId = configurationId;
            this.OverlayConfiguration = overlayConfiguration;
        }
    }
}
