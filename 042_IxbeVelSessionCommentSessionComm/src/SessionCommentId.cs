/*
 * Identifies a session comment aggregate by a Guid, which is passed to the AggregateId base.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    [DataContract]
    public class SessionCommentId : AggregateId
    {
        /// <summary>
        /// Chains to the Guid constructor with Guid.NewGuid(), so CreateId and this constructor
        /// each yield a random id.
        /// </summary>
        public SessionCommentId() : this(Guid.NewGuid()) { }
        
        public SessionCommentId(Guid id) : base(id) { }

        public static SessionCommentId CreateId()
        {
            return new SessionCommentId();
        }
    }
}
