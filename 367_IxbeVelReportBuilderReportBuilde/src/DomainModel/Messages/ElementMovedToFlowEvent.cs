using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementMovedToFlowEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId mirrors ReportModelId rather than storing its own copy, so the two always
        /// agree and only ReportModelId needs to be set.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }


        /// <summary>
        /// Element unique identifier to be updated
        /// </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementId">The unique identifier representing a model element that this event relates to.</param>
        public ElementMovedToFlowEvent(ReportDocumentModelId reportModelId, ReportElementId elementId)
        {
            // Both identifiers are stored as passed; the constructor does no null or validity
            // check, so callers must supply a real document and element.
            ReportModelId = reportModelId;
            ElementId = elementId;
        }
    }
}
