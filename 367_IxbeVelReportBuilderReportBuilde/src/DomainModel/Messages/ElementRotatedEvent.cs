/*
 * Immutable event recording that one element of a report document got a new rotation angle.
 * AggregateId returns the document id, not the element id, so the event is keyed to the document.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ElementRotatedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId                        ReportModelId   { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportElementId                              ElementId       { get; private set; }
        /// <summary>
        /// The angle is stored as given, with no range check or normalisation, so 450 stays 450
        /// rather than becoming 90.
        /// </summary>
        public double                                       Angle           { get; private set; }

        public ElementRotatedEvent(ReportDocumentModelId reportModelId,ReportElementId elementId,double angle)
        {
            ReportModelId = reportModelId;
            ElementId = elementId;
            Angle = angle;
        }
    }
}
