/*
 * Carries a ReorTest for an aggregate together with a TransactionId as an IDomainCommand.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorModel.Interface.Commands
{
    public class ReorDataUpdatedInDataStoreCommand<T> : IDomainCommand<T> where T : AggregateId
    {
        public T AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        public ReorTest Reor { get; private set; }

        /// <summary>
        /// All three values are stored as passed, with no checks, and private setters keep them
        /// fixed after construction.
        /// </summary>
        public ReorDataUpdatedInDataStoreCommand (T reorId, TransactionId transactionId, ReorTest reor)
        {
            TransactionId = transactionId;
            AggregateId = reorId;
            Reor = reor;
        }

    }
}
