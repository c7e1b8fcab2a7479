using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.DliModel.Interface
{
    /// <summary>
    /// The DLI tests of the session.
    /// </summary>
    public interface IDliRepository : IModelRepository<DliId, DateTime, IDliReadModel>, IGlobalSingletonDependency
    {
    }
}
