using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command message to remove a ReportPage object from the document model.
    /// </summary>
    public class RemovePageCommand : IDomainCommand <ReportDocumentModelId>
    {
        public TransactionId TransactionId { get; private set; }
        public ReportDocumentModelId AggregateId { get; private set; }
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Constructor for a Domain Command Message.
        /// </summary>
        /// <param name="tx">Every message must have a transaction id.  A randomly generated TransactionId class can be used.</param>
        /// <param name="docModelId">The unique identifier representing a document model.</param>
        /// <param name="pageId">The unique identifier representing a report page.</param>
        public RemovePageCommand(TransactionId tx, ReportDocumentModelId docModelId, ReportPageId pageId)
        {
            TransactionId = tx;
            AggregateId   = docModelId;
            PageId        = pageId;
        }
    }
}
