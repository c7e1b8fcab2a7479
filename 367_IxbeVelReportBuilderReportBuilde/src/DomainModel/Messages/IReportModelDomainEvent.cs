using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// An event of a report document's event stream; its AggregateId names the document.
    /// </summary>
    public interface IReportModelDomainEvent : IEvent<ReportDocumentModelId>
    {
    }
}
