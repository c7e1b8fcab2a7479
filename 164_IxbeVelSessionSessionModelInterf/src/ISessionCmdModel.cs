/*
 * Command-side access to a Session, keyed by SessionId, with ISessionReadModel as its read view.
 */
using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Session.SessionModel.Interface
{
    public interface ISessionCmdModel : ICommandModelAccess<SessionId, DateTime, ISessionReadModel, Session>
    {
    }
}
