/*
 * Records that the curve colors of the DP-gram configuration changed and carries the new colors;
 * unlike the command, it has no transaction id.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// DP Grame Curve Color changed event.
    /// </summary>
    public class DpCurveColorChangedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// The same colors object that was passed to the constructor is kept and handed on to
        /// readers.
        /// </summary>
        public IDpCurveColors CurveColors { get; private set; }

        public DpCurveColorChangedEvent(DpGramConfigurationId configurationId, IDpCurveColors curveColors)
        {
            this.AggregateId = configurationId;
            this.CurveColors = curveColors;
        }
    }
}
