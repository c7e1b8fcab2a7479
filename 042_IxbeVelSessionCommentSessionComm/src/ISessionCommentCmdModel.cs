/*
 * Command-side access to session comments, keyed by DateTime, with a SessionComment data set.
 */
using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    public interface ISessionCommentCmdModel : ICommandModelAccess<SessionCommentId, DateTime, ISessionCommentReadModel, SessionComment>
    {
    }
}
