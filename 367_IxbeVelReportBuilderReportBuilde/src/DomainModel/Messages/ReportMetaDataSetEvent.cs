/*
 * Event that carries a report document's title and description together, so both values travel in
 * one event keyed to the document.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ReportMetaDataSetEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Title and description are stored as passed; null or empty strings are accepted without
        /// checks.
        /// </summary>
        public string ReportTitle         { get; private set; }
        public string ReportDescription   { get; private set; }


        public ReportMetaDataSetEvent(ReportDocumentModelId reportDocumentModelId, string reportTitle, string 
                    reportDescription)
        {
            ReportModelId           = reportDocumentModelId;
            ReportTitle             = reportTitle;
            ReportDescription       = reportDescription;
        }
    }
}
