/*
 * Records that the historic curve selection of the DP-gram configuration changed, carrying the new
 * selection object.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// DP Grame historic Curve Selection changed event.
    /// </summary>
    public class DpHistoricCurveSelectionChangedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Handlers query this object per ear, curve index and time stamp to decide which historic
        /// curves are shown or highlighted.
        /// </summary>
        public IDpGramCurveSelection CurveSelection { get; private set; }

        public DpHistoricCurveSelectionChangedEvent(DpGramConfigurationId configurationId, IDpGramCurveSelection curveSelection)
        {
            this.AggregateId = configurationId;
            this.CurveSelection = curveSelection;
        }
    }
}
