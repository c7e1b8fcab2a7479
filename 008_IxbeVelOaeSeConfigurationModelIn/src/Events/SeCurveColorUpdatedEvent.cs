/*
 * Records that the curve colors of the SE configuration aggregate were updated. Unlike the
 * matching command, it holds only the aggregate id and the new colors, with no transaction id.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeCurveColorUpdatedEvent : IEvent<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public ISeCurveColors CurveColors { get; private set; }
        
        public SeCurveColorUpdatedEvent(SeConfigurationId configurationId, ISeCurveColors curveColors)
        {
            this.AggregateId = configurationId;
            this.CurveColors = curveColors;
        }
    }
}
