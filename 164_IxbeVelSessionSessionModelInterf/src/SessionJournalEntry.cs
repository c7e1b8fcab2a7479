/*
 * Immutable, serializable journal line for a session: a timestamp plus a free-text comment, both
 * taken from the constructor without checks.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class SessionJournalEntry
    {
        [DataMember]
        public DateTime SessionJournalEntryTime { get; private set; }

        [DataMember]
        public String SessionComment { get; private set; }

        public SessionJournalEntry(DateTime sessionJournalEntryTime, string sessionComment)
        {
            SessionJournalEntryTime = sessionJournalEntryTime;
            SessionComment = sessionComment;
        }
    }
}
