/*
 * Command-side model of a session comment, keyed by SessionCommentId; it adds no members beyond a
 * constructor, so its behaviour comes from the generic CommandModel base.
 */
using System;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.SessionComment.SessionCommentModel
{
    using SessionComment = IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment;
    public class SessionCommentModel :
        CommandModel<SessionCommentId, DateTime, ISessionCommentReadModel, SessionComment>,
        ISessionCommentCmdModel
    {
        /// <summary>
        /// Builds its own new SessionCommentReadModel for the same id, so the read model given to
        /// the base always matches this model's id.
        /// </summary>
        public SessionCommentModel(
            SessionCommentId id,
            IEventStream<SessionCommentId> stream,
            ILogger log)
            : base(id, new SessionCommentReadModel(id), stream, log)
        {
        }
    }
}
