/*
 * Immutable command asking the document aggregate named by AggregateId to add a page with
 * NewPageId; the constructor stores its three arguments unchanged and checks none of them.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command message to add a new ReportPage object to the document model.
    /// </summary>
    public class AddPageCommand : IDomainCommand<ReportDocumentModelId>
    {
        public TransactionId TransactionId { get; private set; }
        public ReportDocumentModelId AggregateId { get; private set; }
        public ReportPageId NewPageId { get; private set; }

        /// <summary>
        /// The caller picks the new page id, so the id is known before any handler runs.
        /// </summary>
        public AddPageCommand(TransactionId tx, ReportDocumentModelId docId, ReportPageId newPageId)
        {
            TransactionId = tx;
            AggregateId = docId;
            NewPageId = newPageId;
        }
    }
}
