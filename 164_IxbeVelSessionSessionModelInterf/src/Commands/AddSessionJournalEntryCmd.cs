/*
 * Immutable command asking that one journal entry be added to the session identified by
 * AggregateId, tagged with the TransactionId it belongs to.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Session.SessionModel.Interface.Commands
{
    public class AddSessionJournalEntryCmd : IDomainCommand<SessionId>
    {
        public TransactionId TransactionId { get; private set; }
        public SessionId AggregateId { get; private set; }
        public SessionJournalEntry SessionJournalEntry { get; private set; }

        /// <summary>
        /// The sessionId argument is stored as AggregateId, the property through which the command
        /// exposes its target session.
        /// </summary>
        public AddSessionJournalEntryCmd(TransactionId transactionId, SessionId sessionId, SessionJournalEntry sessionJournalEntry)
        {
            TransactionId = transactionId;
            AggregateId = sessionId;
            SessionJournalEntry = sessionJournalEntry;
        }
    }
}
