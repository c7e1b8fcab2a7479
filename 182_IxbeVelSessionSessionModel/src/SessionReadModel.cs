/*
 * Session read model that only forwards its id to the generic ReadModel base, typed with
 * SessionId, DateTime and Session.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Session.SessionModel.Interface;

namespace IxbeVel.Session.SessionModel
{
    public class SessionReadModel :
        ReadModel<SessionId, DateTime, Interface.Session>, ISessionReadModel
    {
        #region Constructors

        public SessionReadModel(SessionId modelId) : base(modelId)
        {
        }

        #endregion
    }
}
