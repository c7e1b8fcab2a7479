using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    /// <summary>
    /// Read side of one session comment.
    /// </summary>
    public interface ISessionCommentReadModel : IReadModel<SessionCommentId, DateTime, SessionComment>
    {
    }
}
