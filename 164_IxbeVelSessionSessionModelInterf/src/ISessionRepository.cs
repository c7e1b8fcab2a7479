using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Session.SessionModel.Interface
{
    /// <summary>
    /// The one repository of session models, shared by the whole application.
    /// </summary>
    public interface ISessionRepository : IModelRepository<SessionId, DateTime, ISessionCmdModel, ISessionReadModel>, IGlobalSingletonDependency
    {
    }
}
