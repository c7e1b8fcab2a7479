/*
 * Contract that combines both model-controller interfaces, keyed by SessionId, with
 * IGlobalSingletonDependency, and exposes the session through a get-only ISessionReadModel
 * property.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Session.SessionModel.Interface;

namespace IxbeVel.Session.SessionPresentation.Interface
{
    public interface ICurrentSessionExhibit : IModelController<SessionId>, IModelController, IGlobalSingletonDependency
    {
        ISessionReadModel Session { get; }
    }
}
