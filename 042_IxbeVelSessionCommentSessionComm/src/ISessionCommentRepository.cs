using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    /// <summary>
    /// The one repository of session comment models, shared by the whole application.
    /// </summary>
    public interface ISessionCommentRepository : IModelRepository<SessionCommentId, DateTime, ISessionCommentCmdModel, ISessionCommentReadModel>, IGlobalSingletonDependency
    {
    }
}
