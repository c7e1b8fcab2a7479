/*
 * Records that the plot position of the DP-gram changed, for the given configuration aggregate.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// DP Grame Plot position changed event.
    /// </summary>
    public class DpGraphPlotPositionUpdatedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Nullable, matching the configuration's DpPlotPosition, so the event can report that no
        /// position is set.
        /// </summary>
        public DpPlotPosition? PlotPosition { get; private set; }

        public DpGraphPlotPositionUpdatedEvent(DpGramConfigurationId configurationId, DpPlotPosition? plotPosition)
        {
            this.AggregateId = configurationId;
            this.PlotPosition = plotPosition;
        }
    }
}
