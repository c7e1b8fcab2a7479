using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    /// <summary>
    /// The minor tests of the session.
    /// </summary>
    public interface IMinorTestsRepository : IModelRepository<MinorTestsId, DateTime, IMinorTestsCmdModel, IMinorTestReadModel>, IGlobalSingletonDependency
    {
    }
}
