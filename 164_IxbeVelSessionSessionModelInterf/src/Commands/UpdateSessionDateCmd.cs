/*
 * Immutable command carrying a new start time for the session identified by AggregateId, together
 * with the TransactionId it belongs to.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Session.SessionModel.Interface.Commands
{
    public class UpdateSessionDateCmd : IDomainCommand<SessionId>
    {
        public TransactionId TransactionId { get; private set; }
        public SessionId AggregateId { get; private set; }
        /// <summary>
        /// Non-nullable DateTime, so the command always carries a start time; its Kind is kept as
        /// passed in.
        /// </summary>
        public DateTime SessionStartTime { get; private set; }

        public UpdateSessionDateCmd(TransactionId transactionId, SessionId sessionId, DateTime sessionStartTime)
        {
            TransactionId = transactionId;
            AggregateId = sessionId;
            SessionStartTime = sessionStartTime;
        }
    }
}
