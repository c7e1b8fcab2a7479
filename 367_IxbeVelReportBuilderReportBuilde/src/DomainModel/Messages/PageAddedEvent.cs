using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
   /// <summary>
    /// Event store serializable
    /// </summary>
    public class PageAddedEvent : IReportModelDomainEvent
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
        /// Page unique identifier
        /// </summary>
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">Document unique identifier.</param>
        /// <param name="pageId">Page unique identifier.</param>
        public PageAddedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId )
        {
            // The new page's identifier is stored as passed, so callers must supply it.
            ReportModelId = reportModelId;
            PageId = pageId;
        }
    }
}
