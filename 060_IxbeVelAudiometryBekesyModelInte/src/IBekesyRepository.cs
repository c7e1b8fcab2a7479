using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.BekesyModel.Interface
{
    /// <summary>
    /// The Bekesy tests of the session.
    /// </summary>
    public interface IBekesyRepository : IModelRepository<BekesyId, DateTime, IBekesyReadModel>, IGlobalSingletonDependency
    {
    }
}
