using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementMovedToLayoutElementEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Element unique identifier to be updated
        /// </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// Element to move the element to
        /// </summary>
        public ReportElementId LayoutElementId { get; private set; }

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
        /// <param name="layoutElementId">The element that the element is being moved to.</param>
        /// <param name="x">The new distance in pixels that the element is positioned from the left of the layoutElement.</param>
        /// <param name="y">The new distance in pixels that the element is positioned from the top of the layoutElement.</param>
        public ElementMovedToLayoutElementEvent(ReportDocumentModelId reportModelId, ReportElementId elementId, ReportElementId layoutElementId, double x, double y)
        {
            // X and Y are stored unchanged and are relative to the layout element named by
            // LayoutElementId, not to a page.
            ReportModelId    = reportModelId;
            ElementId        = elementId;
            LayoutElementId = layoutElementId;
            X                = x;
            Y                = y;
        }
    }
}
