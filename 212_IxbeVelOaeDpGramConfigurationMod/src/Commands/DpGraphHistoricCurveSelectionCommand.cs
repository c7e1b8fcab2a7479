/*
 * Carries a request to replace the historic curve selection of the DP-gram configuration aggregate
 * within a transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class DpGraphHistoricCurveSelectionCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The selection object answers, for an ear, a curve index and a time stamp, whether that
        /// curve is shown and whether it is highlighted.
        /// </summary>
        public IDpGramCurveSelection CurveSelection { get; private set; }

        public DpGraphHistoricCurveSelectionCommand(TransactionId transactionId, DpGramConfigurationId configurationId, IDpGramCurveSelection curveSelection)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.CurveSelection = curveSelection;
        }
    }
}
