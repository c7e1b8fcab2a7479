using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Session.SessionModel.Interface
{
    /// <summary>
    /// Read side of one session: the client and examiner data of the session on display.
    /// </summary>
    public interface ISessionReadModel : IReadModel<SessionId, DateTime, Session>
    {
    }
}
