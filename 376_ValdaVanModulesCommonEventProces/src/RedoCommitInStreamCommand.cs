/*
 * Immutable message holding one transaction id, set once in the constructor; the class implements
 * no command interface.
 */
namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    public class RedoCommitInStreamCommand
    {
        public TransactionId TransactionId { get; private set; }
        public RedoCommitInStreamCommand(TransactionId transactionId) 
        {
            TransactionId = transactionId;
        }

    }
}
