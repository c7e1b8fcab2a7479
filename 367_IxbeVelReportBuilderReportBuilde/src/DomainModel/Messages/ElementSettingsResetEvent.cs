/*
 * Event whose only data is the settings aggregate id, set in the constructor, marking a reset of
 * that element settings aggregate.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ElementSettingsResetEvent : IElementSettingsModelDomainEvent
    {
        public ElementSettingsResetEvent(ReportElementSettingsId modelId)
        {
            AggregateId = modelId;
        }

        public ReportElementSettingsId AggregateId { get; private set; }
    }
}
