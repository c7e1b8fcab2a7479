/*
 * Immutable command carrying a new report title and description for the document aggregate named
 * by AggregateId; both strings are stored as given, with no check for null or empty values.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{

    public class SetReportMetaDataCommand : IDomainCommand<ReportDocumentModelId>
    {
        public ReportDocumentModelId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        public string ReportTitle { get; private set; }

        public string ReportDescription { get; private set; }

        /// <summary>
        /// Both text arguments are strings, so passing description before title still compiles.
        /// </summary>
        public SetReportMetaDataCommand(
            TransactionId transactionId,
            ReportDocumentModelId documentId,
            string reportTitle,
            string reportDescription)
        {
            TransactionId = transactionId;
            AggregateId = documentId;
            ReportTitle = reportTitle;
            ReportDescription = reportDescription;
        }
    }
}
