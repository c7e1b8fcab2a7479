using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class IllegalElementMovedToFlowEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// Element unique identifier to be updated
        /// </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// AggregateId is derived from ReportModelId, so this event is routed to the same document
        /// as its other events.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementId">The unique identifier representing a model element that this event relates to.</param>
        public IllegalElementMovedToFlowEvent(ReportDocumentModelId reportModelId, ReportElementId elementId)
        {
            // The values are stored as given with no check, so a null identifier would be kept in
            // the recorded event.
            ReportModelId = reportModelId;
            ElementId = elementId;
        }
    }
}
