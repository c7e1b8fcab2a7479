/*
 * Abstract base for domain commands that stores the transaction id and aggregate id passed to its
 * constructor, and both stay fixed afterwards because their setters are private.
 */
namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    /// <summary>
    /// The constraint only allows aggregate id types derived from AggregateId.
    /// </summary>
    public abstract class CommandBase<TModelId> : IDomainCommand<TModelId>
        where TModelId : AggregateId
    {
        protected CommandBase(TransactionId transactionId, TModelId aggregateId) 
        {
            TransactionId = transactionId;
            AggregateId = aggregateId;
        }

        public TModelId AggregateId { get; private set; }

        public TransactionId TransactionId { get; private set; }
    }
}
