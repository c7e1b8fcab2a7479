/*
 * Asks the global configuration aggregate to set its hide-all-comments flag within a given
 * transaction, with values fixed in the constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface.Commands
{
    public class UpdateGlobalConfigurationDataCommand : IDomainCommand<GlobalConfigurationId>
    {
        public TransactionId TransactionId { get; private set; }
        public GlobalConfigurationId AggregateId { get; private set; }
        public bool HideAllComments { get; private set; }

        /// <summary>
        /// Takes the transaction first, then the aggregate, then the flag, and checks none of them.
        /// </summary>
        public UpdateGlobalConfigurationDataCommand(TransactionId transId,GlobalConfigurationId aggregateId, bool hideAllComments) 
        {
           TransactionId = transId;
            AggregateId = aggregateId;
            HideAllComments = hideAllComments;
        }
    }
}
