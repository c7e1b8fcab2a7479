/*
 * Event that carries a report document id, an element id and the element's new WPF Thickness
 * margin. The values are set once in the constructor, and AggregateId ties the event to the
 * document.
 */
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ElementMarginsUpdatedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportElementId ElementId { get; private set; }
        /// <summary>
        /// Thickness is a struct, so the event holds its own copy of the margin values.
        /// </summary>
        public Thickness NewMargin { get; private set; }


        public ElementMarginsUpdatedEvent(ReportDocumentModelId reportModelId, ReportElementId elementId, Thickness margin)
        {
            ReportModelId           = reportModelId;
            ElementId               = elementId;
            NewMargin               = margin;
        }
    }
}
