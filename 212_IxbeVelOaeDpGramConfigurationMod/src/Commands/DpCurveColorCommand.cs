/*
 * Carries a request to change the curve colors of the DP-gram configuration aggregate, tagged with
 * its transaction; every value is set once in the constructor and read-only after that.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class DpCurveColorCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        public IDpCurveColors CurveColors { get; private set; }

        /// <summary>
        /// The transaction id comes first and the configuration id second, which is the reverse of
        /// the visibility command's order.
        /// </summary>
        public DpCurveColorCommand(TransactionId transactionId, DpGramConfigurationId configurationId, IDpCurveColors curveColors)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.CurveColors = curveColors;
        }
    }
}
