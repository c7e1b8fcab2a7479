/*
 * Read-side model of a session comment, keyed by SessionCommentId, adding only a constructor to
 * the generic ReadModel base.
 */
using System;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using NorsaVel.DataModel;

namespace IxbeVel.SessionComment.SessionCommentModel
{
    using SessionComment = IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment;
    public class SessionCommentReadModel :
        ReadModel<SessionCommentId, DateTime, SessionComment>,
        ISessionCommentReadModel
    {
        /// <summary>
        /// Needs only the id; the command model and the repository both build it this way.
        /// </summary>
        public SessionCommentReadModel(SessionCommentId modelId) : base(modelId)
        {
        }
    }
}
