/*
 * Records that curve visibility changed, carrying the new left and right settings for the DP-gram
 * configuration aggregate.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// DP Grame Curve Visibility changed event.
    /// </summary>
    public class DpCurveVisibilityChangedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Left and right are two separate values, so a handler must read both; the constructor
        /// takes them in left, right order, which mirrors the visibility command.
        /// </summary>
        public IDpCurveVisibility CurveVisibilityLeft { get; private set; }

        public IDpCurveVisibility CurveVisibilityRight { get; private set; }

        public DpCurveVisibilityChangedEvent(DpGramConfigurationId configurationId, IDpCurveVisibility curveVisibilityLeft, IDpCurveVisibility curveVisibilityRight)
        {
            this.AggregateId = configurationId;
            this.CurveVisibilityLeft = curveVisibilityLeft;
            this.CurveVisibilityRight = curveVisibilityRight;
        }
    }
}
