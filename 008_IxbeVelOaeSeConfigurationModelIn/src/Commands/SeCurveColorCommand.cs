/*
 * Carries a request to replace the curve colors of the SE configuration aggregate as part of one
 * transaction.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Commands
{
    using IxbeVel.Oae.SeConfigurationModel.Interface.Events;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeCurveColorCommand : IDomainCommand<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        public ISeCurveColors CurveColors { get; private set; }
        
        /// <summary>
        /// Every property has a private setter and is set only here, so a command's contents are
        /// fixed once it is built.
        /// </summary>
        public SeCurveColorCommand(SeConfigurationId configurationId, TransactionId transactionId, ISeCurveColors curveColors)
        {
            this.AggregateId = configurationId;

            this.TransactionId = transactionId;

            this.CurveColors = curveColors;
        }
    }
}
