using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command to clear one page of a document, carrying the document, transaction and page
    /// identifiers.
    /// </summary>
    public class ClearPageCommand : IDomainCommand<ReportDocumentModelId>
    {
        /// <summary>
        /// Gets the Document ID
        /// </summary>
        /// <value>Document ID</value>
        public ReportDocumentModelId AggregateId { get; private set; }

        /// <summary>
        /// Gets or sets the transaction ID
        /// </summary>
        /// <value>Transaction ID</value>
        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// Gets or sets the page id
        /// </summary>
        /// <value>Page ID</value>
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearPageCommand"/> class
        /// </summary>
        public ClearPageCommand(TransactionId transactionId, ReportDocumentModelId documentId, ReportPageId pageId)
        {
            AggregateId   = documentId;
            TransactionId     = transactionId;
            PageId        = pageId;
        }
    }
}
