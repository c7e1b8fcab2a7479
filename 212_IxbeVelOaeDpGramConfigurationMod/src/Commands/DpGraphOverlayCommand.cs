/*
 * Carries a request to replace the overlay settings of the DP-gram configuration, addressed to the
 * aggregate within a transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Describes data required to update Overlay Configuration
    /// </summary>
    public class DpGraphOverlayCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        /// <summary>
        /// A set of independent on or off switches, among them normative data, noise floor, one and
        /// two standard deviations and historic data; the whole set is replaced at once, not a
        /// single flag.
        /// </summary>
        public OverlayConfiguration OverlayConfiguration { get; private set; }

        public DpGraphOverlayCommand(TransactionId transactionId,DpGramConfigurationId configurationId, OverlayConfiguration overlayConfiguration)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.OverlayConfiguration = overlayConfiguration;
        }
    }
}
