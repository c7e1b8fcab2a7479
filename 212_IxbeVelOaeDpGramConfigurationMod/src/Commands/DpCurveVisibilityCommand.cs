/*
 * Carries a request to change which curves are visible, with one visibility setting for the left
 * side and one for the right side, addressed to the DP-gram configuration aggregate within a
 * transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class DpCurveVisibilityCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        public IDpCurveVisibility CurveVisibilityLeft { get; private set; }

        public IDpCurveVisibility CurveVisibilityRight { get; private set; }

        /// <summary>
        /// This constructor takes the configuration id before the transaction id, unlike the other
        /// commands here, so positional calls must follow this order or the two ids land in the
        /// wrong properties.
        /// </summary>
        public DpCurveVisibilityCommand(DpGramConfigurationId configurationId, TransactionId transactionId, IDpCurveVisibility curveVisibilityLeft, IDpCurveVisibility curveVisibilityRight)
        {
            this.AggregateId = configurationId;
            this.TransactionId = transactionId;
            this.CurveVisibilityLeft = curveVisibilityLeft;
            this.CurveVisibilityRight = curveVisibilityRight;
        }
    }
}
