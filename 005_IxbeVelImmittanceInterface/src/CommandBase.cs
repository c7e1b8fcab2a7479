/*
 * Gives domain commands an immutable base that carries the transaction they belong to and the id
 * of the aggregate they target, both set once in the constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
    public abstract class CommandBase<T> : IDomainCommand<T>
    {
        protected CommandBase(TransactionId transactionId, T aggregateId)
        {
            TransactionId = transactionId;
            AggregateId = aggregateId;
        }

        public T AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }
    }
}
