using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class NewElementAddedToFlowEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so there is one source for the document this event
        /// belongs to.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Element unique identifier
        /// </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// Element type to be added
        /// </summary>
        public string ElementType { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementId">The unique identifier representing a report element that may be part of multiple page models.</param>
        /// <param name="elementType">The type of element added.  This value should correspond to the Name of the ISavableReportElement handling the element in the plugin.</param>
        public NewElementAddedToFlowEvent(ReportDocumentModelId reportModelId, ReportElementId elementId, string elementType)
        {
            // ElementType is stored as given, with no check that it is non-null or matches a known
            // element name.
            ReportModelId    = reportModelId;
            ElementId        = elementId;
            ElementType      = elementType;
        }
    }
}
