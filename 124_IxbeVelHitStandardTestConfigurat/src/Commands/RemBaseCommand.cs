/*
 * Abstract base that gives every configuration command a transaction id and a typed aggregate id,
 * both set by the constructor. Derived commands add only their payload properties.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Commands
{
    public abstract class RemBaseCommand<T> : IDomainCommand<T>, IDomainCommand where T : AggregateId
    {
        public TransactionId TransactionId { get; protected set; }
        public T AggregateId { get; protected set; }

        protected RemBaseCommand(TransactionId transactionId, T aggregateId)
        {
            TransactionId = transactionId;
            AggregateId = aggregateId;
        }
    }
}
