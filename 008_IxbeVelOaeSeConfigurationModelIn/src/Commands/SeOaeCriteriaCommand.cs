/*
 * Carries a request to set the criteria value of the SE configuration aggregate within a
 * transaction.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeOaeCriteriaCommand : IDomainCommand<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The property is nullable, but the constructor takes a plain double, so a command built
        /// here always holds a value.
        /// </summary>
        public double? SeOaeCriteria { get; private set; }
        
        public SeOaeCriteriaCommand(SeConfigurationId configurationId, TransactionId transactionId, double seOaeCriteria)
        {
            this.AggregateId = configurationId;

            this.TransactionId = transactionId;

            this.SeOaeCriteria = seOaeCriteria;
        }
    }
}
