using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// An event of an element settings event stream; its AggregateId names the settings.
    /// </summary>
    public interface IElementSettingsModelDomainEvent : IEvent<ReportElementSettingsId>
    {
    }
}
