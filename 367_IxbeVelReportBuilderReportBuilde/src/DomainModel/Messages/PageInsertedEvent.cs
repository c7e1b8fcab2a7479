/*
 * Event recording that a page was inserted into a report document. It names both the new page and
 * the page before it.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class PageInsertedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId     { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        /// <summary>
        /// Neither page id is checked here; any value, including null, is stored as given.
        /// </summary>
        public ReportPageId PreviousPageId             { get; private set; }
        public ReportPageId PageId            { get; private set; }

        public PageInsertedEvent(ReportDocumentModelId reportModelId, ReportPageId previousPageId, ReportPageId pageId)
        {
            ReportModelId       = reportModelId;
            PreviousPageId           = previousPageId;
            PageId          = pageId;
        }
    }
}
