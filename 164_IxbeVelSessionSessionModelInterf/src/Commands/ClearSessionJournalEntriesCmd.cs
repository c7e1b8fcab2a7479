/*
 * Immutable command asking that the journal entries of the session identified by AggregateId be
 * cleared, tagged with a TransactionId. Unlike the add command, it carries no payload beyond these
 * two identifiers.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Session.SessionModel.Interface.Commands
{
    public class ClearSessionJournalEntriesCmd : IDomainCommand<SessionId>
    {
        public TransactionId TransactionId { get; private set; }
        public SessionId AggregateId { get; private set; }

        public ClearSessionJournalEntriesCmd(TransactionId transactionId, SessionId aggregateId)
        {
            TransactionId = transactionId;
            AggregateId = aggregateId;
        }
    }
}
