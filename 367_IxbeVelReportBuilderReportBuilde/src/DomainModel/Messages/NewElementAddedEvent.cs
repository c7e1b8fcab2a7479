using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class NewElementAddedEvent : IReportModelDomainEvent
    {
        ///<summary> The unique identifier representing a document model that this event relates to. </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        ///<summary> The unique identifier representing a report page that this event relates to. </summary>
        public ReportPageId PageId { get; private set; }

        ///<summary> The unique identifier representing a report element that may be part of multiple page models. </summary>
        public ReportElementId ElementId { get; private set; }

        ///<summary> Element type to be added</summary>
        ///<remarks>
        /// The type of element added.  This is the name of the implementation's ISavableReportElement.ModuleElementDescriptor
        ///</remarks>
        public string ElementType { get; private set; }

        /// <summary>
        /// X coordinate for zero rotation
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Y coordinate for zero rotation
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Unlike NewElementAddedToFlowEvent, this carries a page and a position, placing the
        /// element on a page.
        /// </summary>
        public NewElementAddedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId, ReportElementId elementId, string elementType, double x, double y )
        {
            ReportModelId = reportModelId;
            PageId = pageId;
            ElementId = elementId;
            ElementType = elementType;
            X = x;
            Y = y;
        }
    }
}
