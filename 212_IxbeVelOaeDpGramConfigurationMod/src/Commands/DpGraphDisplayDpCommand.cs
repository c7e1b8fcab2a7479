/*
 * Carries a request to choose which DP value the graph displays, for the given configuration
 * aggregate and transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class DpGraphDisplayDpCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The enum has alias members such as DP1, which equals Dp1, so either name produces the
        /// same stored value; this property is not nullable, unlike the event's.
        /// </summary>
        public DisplayDp DisplayDp { get; private set; }

        public DpGraphDisplayDpCommand(TransactionId transactionId, DpGramConfigurationId configurationId, DisplayDp displayDp)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.DisplayDp = displayDp;
        }
    }
}
