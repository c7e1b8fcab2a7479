/*
 * Defines the session command model, which adds no behavior of its own: its constructor pairs the
 * given event stream and logger with a new SessionReadModel built for the same session id.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Session.SessionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Session.SessionModel
{
    public class SessionModel : CommandModel<SessionId, DateTime, ISessionReadModel, Interface.Session>,
        ISessionCmdModel
    {
        #region Constructors

        public SessionModel(SessionId id,
            IEventStream<SessionId>
                stream, ILogger log)
            : base(id, new SessionReadModel(id), stream, log)
        {
        }

        #endregion
    }
}
