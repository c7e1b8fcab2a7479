using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    /// <summary>
    /// The lip reading tests of the session.
    /// </summary>
    public interface ILipReadRepository : IModelRepository<LipReadId, DateTime, ILipReadElementReadModel>, IGlobalSingletonDependency
    {
    }
}
