using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementRemovedEvent : IReportModelDomainEvent
    {
        /// <summary> The unique identifier representing a document model that this event relates to.  </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary> The unique identifier representing a model element that this event relates to.  </summary>
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">Document unique identifier.</param>
        /// <param name="elementId">Element unique identifier.</param>
        public ElementRemovedEvent(ReportDocumentModelId reportModelId, ReportElementId elementId)
        {
            // Only identifiers are kept, so the removed element's type, position and settings are
            // not in the event.
            ReportModelId = reportModelId;
            ElementId = elementId;
        }
    }
}
