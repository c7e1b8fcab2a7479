/*
 * Records that the curve visibility settings were updated, carrying the left and right values as a
 * pair along with the aggregate id.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeCurveVisibilityUpdatedEvent : IEvent<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public ISeCurveVisibility CurveVisibilityLeft { get; private set; }

        public ISeCurveVisibility CurveVisibilityRight { get; private set; }

        /// <summary>
        /// Left and right are stored separately, matching the two visibility properties that
        /// ISeConfiguration exposes.
        /// </summary>
        public SeCurveVisibilityUpdatedEvent(SeConfigurationId configurationId, ISeCurveVisibility curveVisibilityLeft, ISeCurveVisibility curveVisibilityRight)
        {
            this.AggregateId = configurationId;
            this.CurveVisibilityLeft = curveVisibilityLeft;

            this.CurveVisibilityRight = curveVisibilityRight;
        }
    }
}
