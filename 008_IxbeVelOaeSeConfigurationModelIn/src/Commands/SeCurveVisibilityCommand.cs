/*
 * Carries a request to replace the left and right curve visibility settings of the SE
 * configuration aggregate together, tagged with the transaction it belongs to.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeCurveVisibilityCommand : IDomainCommand<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        public ISeCurveVisibility CurveVisibilityLeft { get; private set; }

        public ISeCurveVisibility CurveVisibilityRight { get; private set; }
        
        /// <summary>
        /// Both sides are required in the same call, and no argument is checked for null before it
        /// is stored.
        /// </summary>
        public SeCurveVisibilityCommand(SeConfigurationId configurationId, TransactionId transactionId, ISeCurveVisibility curveVisibilityLeft, ISeCurveVisibility curveVisibilityRight)
        {
            this.AggregateId = configurationId;

            this.TransactionId = transactionId;

            this.CurveVisibilityLeft = curveVisibilityLeft;

            this.CurveVisibilityRight = curveVisibilityRight;
        }
    }
}
