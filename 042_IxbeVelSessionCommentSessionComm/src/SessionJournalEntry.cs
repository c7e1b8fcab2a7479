/*
 * Pairs a timestamp with a comment string as one serializable journal record, whose values are
 * only read after construction.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    [DataContract]
    public class SessionJournalEntry
    {
        [DataMember]
        public DateTime SessionJournalEntryTime { get; private set; }
        [DataMember]
        public string SessionComment { get; private set; }

        /// <summary>
        /// Stores both arguments as given, with no check on a null comment or the DateTime's Kind.
        /// </summary>
        public SessionJournalEntry(DateTime sessionJournalEntryTime, string sessionComment)
        {
            SessionJournalEntryTime = sessionJournalEntryTime;
            this.SessionComment = sessionComment;
        }
    }
}
