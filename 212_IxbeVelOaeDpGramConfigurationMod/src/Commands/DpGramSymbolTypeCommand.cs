/*
 * Carries a request to set the point symbol type drawn on the DP-gram, for the given configuration
 * aggregate and transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using IxbeVel.Oae.Interface;

    public class DpGramSymbolTypeCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// This property is not nullable, so a command always names a concrete symbol type, while
        /// the matching updated event and the symbol configuration expose a nullable value.
        /// </summary>
        public DpPointSymbolType SymbolType { get; private set; }

        public DpGramSymbolTypeCommand(TransactionId transactionId, DpGramConfigurationId configurationId, DpPointSymbolType symbolType)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.SymbolType = symbolType;
        }
    }
}
