using System;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.SessionComment.GndSessionCommentDataStore.Interface
{
    /// <summary>
    /// The store the session comment repository reads its models from.
    /// </summary>
    public interface ISessionCommentDataStore : IDataStorage<SessionCommentId, DateTime>
    {
    }
}
