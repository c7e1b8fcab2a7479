/*
 * Event naming one element of a report document whose properties were expanded. It carries only
 * the two identifiers, set once in the constructor.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class PropertiesExpandedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportElementId ElementId { get; private set; }

        public PropertiesExpandedEvent(ReportDocumentModelId reportModelId, ReportElementId elementId)
        {
            ReportModelId = reportModelId;
            ElementId = elementId;
        }
    }
}
