using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command to set the page size; the width and height are stored as given, even if zero or
    /// negative.
    /// </summary>
    public class SetPageSizeCommand : IDomainCommand<ReportDocumentModelId>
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
        /// Gets the width.
        /// </summary>
        /// <value>Width.</value>
        public double Width { get; private set; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>Height.</value>
        public double Height { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPageSizeCommand"/> class
        /// </summary>
        public SetPageSizeCommand(TransactionId transactionId,
                                  ReportDocumentModelId documentId,
                                  double width,
                                  double height)
        {
            TransactionId = transactionId;
            AggregateId = documentId;
            Width = width;
            Height = height;
        }
    }
}
