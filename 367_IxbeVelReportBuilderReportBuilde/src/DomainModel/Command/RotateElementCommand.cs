using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    /// <summary>
    /// Command message to rotate a report element in the document model.
    /// </summary>
    public class RotateElementCommand : IDomainCommand <ReportDocumentModelId>
    {
        public TransactionId TransactionId { get; private set; }
        public ReportDocumentModelId AggregateId { get; private set; }
        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// Element angle in degrees.
        /// </summary>
        public double Angle { get; private set; }

        /// <summary>
        /// Constructor for a Domain Command Message.
        /// </summary>
        /// <param name="transactionId">Every message must have a transaction id.  A randomly generated TransactionId class can be used.</param>
        /// <param name="docModelId">The unique identifier representing a document model.</param>
        /// <param name="reportElementId">The unique identifier representing a report element.</param>
        /// <param name="angle">The degrees the element is to be rotated</param>
        public RotateElementCommand(TransactionId transactionId, ReportDocumentModelId docModelId, ReportElementId reportElementId, double angle)
        {
            // The angle is in degrees and is stored as given, with no limit to a range or
            // wrap-around.
            TransactionId  = transactionId;
            AggregateId    = docModelId;
            ElementId       = reportElementId;
            Angle           = angle;
        }
    }
}
