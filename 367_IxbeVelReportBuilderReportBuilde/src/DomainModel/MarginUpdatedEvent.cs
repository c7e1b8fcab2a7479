/*
 * Carries an element's new margin, with the document, element and transaction it belongs to. All
 * values are set in the constructor and cannot change afterwards.
 */
using System.Windows;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Sent when the margins of an element were changed in its settings.
    /// </summary>
    public class MarginUpdatedEvent
    {
        /// <summary>
        /// Ties the margin change to the transaction that made it.
        /// </summary>
        public TransactionId TransactionId { get; private set; }
        public ReportDocumentModelId ReportModelId { get; private set; }
        public ReportElementId ElementId { get; private set; }
        public Thickness NewMargin { get; private set; }

        public MarginUpdatedEvent(TransactionId transactionId, ReportDocumentModelId reportModelId, ReportElementId elementId, Thickness newMargin)
        {
            TransactionId = transactionId;
            ReportModelId = reportModelId;
            ElementId = elementId;
            NewMargin = newMargin;
        }
    }
}
