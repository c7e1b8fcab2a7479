/*
 * Immutable message holding one transaction id, set once in the constructor; the class implements
 * no command interface.
 */
namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    public class ClearRedoStackInStreamCommand
    {
        public TransactionId TransactionId { get; private set; }
        public ClearRedoStackInStreamCommand(TransactionId transactionId)
        {
            TransactionId = transactionId;
        }
    }
}
