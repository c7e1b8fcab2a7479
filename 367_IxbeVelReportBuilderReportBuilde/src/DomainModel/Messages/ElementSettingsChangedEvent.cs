using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class ElementSettingsChangedEvent : IElementSettingsModelDomainEvent
    {
        ///<summary>
        /// The transaction identifier used logging and debugging.
        ///</summary>
        public TransactionId TransactionId
        {
            // The value is fixed at construction and is kept for logging, not for routing the
            // event.
            get; private set;
        }

        /// <summary>
        /// Element unique identifier
        /// </summary>

        public ReportElementId ElementId { get; private set; }

        /// <summary>
        /// Report element settings
        /// </summary>
        public ReportElementSettingsVO Settings { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="settings">Report element settings.</param>
        /// <param name="transactionId">The transaction identifier used for logging</param>
        public ElementSettingsChangedEvent(ReportElementSettingsId reportElementSettingsId, ReportElementId elementId, ReportElementSettingsVO settings,
        TransactionId transactionId)
        {
            ElementId = elementId;
            Settings  = settings;
            TransactionId = transactionId;
            // The aggregate here is the settings identifier, not a document, so this event goes to
            // a separate settings stream from the document events.
            AggregateId = reportElementSettingsId;
        }

        public ReportElementSettingsId AggregateId {get; private set;}
    }
}
