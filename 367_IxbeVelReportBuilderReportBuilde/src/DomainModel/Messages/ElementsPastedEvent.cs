/*
 * Event listing the elements pasted into a report document. It is keyed to the document through
 * AggregateId.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ElementsPastedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId                        ReportModelId   { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public IEnumerable<ReportElementId>                  PastedElements   { get; private set; }
      
        public ElementsPastedEvent(ReportDocumentModelId reportModelId, IEnumerable<ReportElementId> pastedElements)
        {
            ReportModelId = reportModelId;
            // ToArray snapshots the sequence at construction, so a lazy query runs once and later
            // changes to its source are not seen. A null argument throws.
            PastedElements = pastedElements.ToArray();
        }
    }
}
