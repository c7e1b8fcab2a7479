using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementResizedEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Element identifier to be updated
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
        /// Element Width
        /// </summary>
        public double? Width { get; private set; }

        /// <summary>
        /// Element Height
        /// </summary>
        public double? Height { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementId">The unique identifier representing a model element that this event relates to.</param>
        /// <param name="x">The new distance in pixels that the element is positioned from the left of its page.</param>
        /// <param name="y">The new distance in pixels that the element is positioned from the top of its page.</param>
        /// <param name="width">The new width of the element.  If null the width should not be changed.</param>
        /// <param name="height">The new height of the element.  If null the height should not be changed.</param>
        public ElementResizedEvent(ReportDocumentModelId reportModelId, ReportElementId elementId, double x, double y, double? width, double? height)
        {
            ReportModelId = reportModelId;
            ElementId     = elementId;
            X             = x;
            Y             = y;
            // A null Width or Height means that dimension is left unchanged, so 0 and null are not
            // the same; X and Y are always stored.
            Width         = width;
            Height        = height;
        }
    }
}
