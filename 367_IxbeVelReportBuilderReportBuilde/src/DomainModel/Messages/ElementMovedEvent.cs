using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementMovedEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Element unique identifier
        /// </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// X coordinate for zero rotation
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Y coordinate for zero rotation
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementId">The unique identifier representing a model element that this event relates to.</param>
        /// <param name="x">The new distance in pixels that the element is from the left of it's page.</param>
        /// <param name="y">The new distance in pixels that the element is from the top of it's page.</param>
        public ElementMovedEvent(ReportDocumentModelId reportModelId, ReportElementId elementId, double x, double y)
        {
            // The position is stored as given; the element keeps its current page, and X and Y are
            // taken from the left and top of that page.
            ReportModelId = reportModelId;
            ElementId = elementId;
            X = x;
            Y = y;
        }
    }
}
