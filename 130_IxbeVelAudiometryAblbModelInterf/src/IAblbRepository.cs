using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.AblbModel.Interface
{
    /// <summary>
    /// The ABLB tests of the session.
    /// </summary>
    public interface IAblbRepository : IModelRepository<AblbId, DateTime, IAblbReadModel>, IGlobalSingletonDependency
    {
    }
}
