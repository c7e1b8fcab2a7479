/*
 * Carries a request to replace the overlay settings of the SE configuration aggregate, tagged with
 * its transaction id.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Commands
{
    using IxbeVel.Oae.SeConfigurationModel.Interface.Events;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeOverlayCommand : IDomainCommand<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The reference passed in is stored as is; although ISeOverlay is cloneable, no Clone call
        /// is made here.
        /// </summary>
        public ISeOverlay Overlay { get; private set; }

        public SeOverlayCommand(SeConfigurationId configurationId, TransactionId transactionId, ISeOverlay overlay)
        {
            this.AggregateId = configurationId;
            this.TransactionId = transactionId;

            this.Overlay = overlay;
        }
    }
}
