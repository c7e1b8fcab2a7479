/*
 * Event that sets, for one page of a report document, whether the page template is shown.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ShowPageTemplateOnPageChangedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId      { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportPageId PageId             { get; private set; }
        /// <summary>
        /// ReportPageModel.ShowReportPageTemplate starts as true, so a false value here is the one
        /// that departs from a new page's default.
        /// </summary>
        public bool ShowPageTemplate           { get; private set; }

        public ShowPageTemplateOnPageChangedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId, bool showPageTemplate)
        {
            ReportModelId       = reportModelId;
            PageId              = pageId;
            ShowPageTemplate    = showPageTemplate;
        }
    }
}
