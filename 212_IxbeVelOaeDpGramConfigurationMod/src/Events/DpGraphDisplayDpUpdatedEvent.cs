/*
 * Records that the DP value shown on the graph changed, for the DP-gram configuration aggregate.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// DP Grame Display DP changed event.
    /// </summary>
    public class DpGraphDisplayDpUpdatedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Nullable, matching the configuration's DisplayDp, so the event can report that no value
        /// is chosen.
        /// </summary>
        public DisplayDp? DisplayDp { get; private set; }

        public DpGraphDisplayDpUpdatedEvent(DpGramConfigurationId configurationId, DisplayDp? displayDp)
        {
            this.AggregateId = configurationId;
            this.DisplayDp = displayDp;
        }
    }
}
