/*
 * Immutable message holding one transaction id, set once in the constructor; the class implements
 * no command interface.
 */
namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    public class UndoCommitInStreamCommand
    {
        public TransactionId TransactionId { get; private set; }
        public UndoCommitInStreamCommand(TransactionId transactionId)
        {
            TransactionId = transactionId;
        }
    }
}
