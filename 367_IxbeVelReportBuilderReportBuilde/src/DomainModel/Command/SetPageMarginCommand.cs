using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command to set page margins; the four values are stored as given, with no range check.
    /// </summary>
    public class SetPageMarginCommand : IDomainCommand<ReportDocumentModelId>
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
        /// Gets the margin left
        /// </summary>
        /// <value>Margin left</value>
        public double Left { get; private set; }

        /// <summary>
        /// Gets the margin top
        /// </summary>
        /// <value>Margin top</value>
        public double Top { get; private set; }

        /// <summary>
        /// Gets the margin right
        /// </summary>
        /// <value>Margin right</value>
        public double Right { get; private set; }

        /// <summary>
        /// Gets the margin bottom
        /// </summary>
        /// <value>Margin bottom</value>
        public double Bottom { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPageMarginCommand"/> class
        /// </summary>
        public SetPageMarginCommand(TransactionId transactionId, 
                                    ReportDocumentModelId documentId,
                                    double left,
                                    double top,
                                    double right,
                                    double bottom)
        {
            TransactionId = transactionId;
            AggregateId = documentId;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
