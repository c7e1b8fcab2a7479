/*
 * Event that records a new child order for one element of a report document. The order is a
 * sequence of element ids, the same shape that ReportElementModel.ReorderElements accepts.
 */
using System.Collections.Generic;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ElementElementsReorderedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId                        ReportModelId   { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportElementId                              ReportElementId { get; private set; }
        public IEnumerable<ReportElementId>                 ElementsOrder  { get; private set; }

        public ElementElementsReorderedEvent(ReportDocumentModelId reportModelId, ReportElementId reportElementId, IEnumerable<ReportElementId> elementsOrder)
        {
            ReportModelId = reportModelId;
            ReportElementId = reportElementId;
            // The sequence is copied into a new list and wrapped read-only. Later changes to the
            // caller's collection, or a lazy query being enumerated again, therefore cannot alter
            // the recorded order. A null argument throws here.
            ElementsOrder = new List<ReportElementId>(elementsOrder).AsReadOnly();
        }
    }
}
