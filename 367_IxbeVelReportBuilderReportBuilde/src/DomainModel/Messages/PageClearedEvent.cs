using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class PageClearedEvent : IReportModelDomainEvent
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
        /// Page unique identifier to be cleared
        /// </summary>
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="pageId">The unique identifier representing a model page that this event relates to.</param>
        public PageClearedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId)
        {
            // Only the page is named; the cleared elements are not listed in the event.
            ReportModelId = reportModelId;
            PageId        = pageId;
        }
    }
}
