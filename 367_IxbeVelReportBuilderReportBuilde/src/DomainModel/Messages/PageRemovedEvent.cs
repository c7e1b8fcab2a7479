using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class PageRemovedEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier [Required]
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Page unique identifier
        /// </summary>
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="pageId">The unique identifier representing a model page that this event relates to.</param>
        public PageRemovedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId)
        {
            // Both identifiers are stored as given, with no check that the page belongs to the
            // document.
            ReportModelId = reportModelId;
            PageId        = pageId;
        }
    }
}
