/*
 * Immutable command asking the document aggregate to insert a page with NewPageId, placed by
 * reference to the page PreviousPageId.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command message to insert a new ReportPage object to the document model.
    /// </summary>
    public class InsertPageCommand : IDomainCommand <ReportDocumentModelId>
    {
        public TransactionId TransactionId { get; private set; }
        public ReportDocumentModelId AggregateId { get; private set; }
        public ReportPageId NewPageId { get; private set; }
        public ReportPageId PreviousPageId { get; private set; }

        /// <summary>
        /// The existing page comes before the new one in the parameter list, and both are
        /// ReportPageId, so swapping them at a call site still compiles.
        /// </summary>
        public InsertPageCommand(TransactionId tx, ReportDocumentModelId docId, ReportPageId previosPageId, ReportPageId newPageId ) 
        {
            TransactionId = tx;
            AggregateId = docId;
            PreviousPageId = previosPageId;
            NewPageId = newPageId;
        }
    }
}
