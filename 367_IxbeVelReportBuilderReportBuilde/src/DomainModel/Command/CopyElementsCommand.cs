using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command to copy elements into a document starting at StartPage, with page elements and flow
    /// elements kept in separate lists.
    /// </summary>
    public class CopyElementsCommand : IDomainCommand<ReportDocumentModelId>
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
        /// Gets or sets the start page
        /// </summary>
        /// <value>Start page</value>
        public ReportPageId StartPage { get; private set; }

        /// <summary>
        /// Gets or sets the elements on each page
        /// </summary>
        /// <value>Enumerable of elements on each page</value>
        public List<List<ElementDescriptor>> ElementsOnPages { get; private set; }

        /// <summary>
        /// Gets or sets the elements in flow
        /// </summary>
        /// <value>Enumerable of elements in flow</value>
        public List<ElementDescriptor> ElementsInFlow { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyElementsCommand"/> class
        /// </summary>
        public CopyElementsCommand(TransactionId transactionId, ReportDocumentModelId docId, ReportPageId startPage,
            List<List<ElementDescriptor>> elementsOnPages, List<ElementDescriptor> elementsInFlow)
        {
            TransactionId = transactionId;
            AggregateId = docId;
            StartPage = startPage;
            // The lists are stored by reference, so changes the caller makes later are seen
            // through this command.
            ElementsOnPages = elementsOnPages;
            ElementsInFlow = elementsInFlow;
        }
    }
}
