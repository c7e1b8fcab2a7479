using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    /// <summary>
    /// The tinnitus evaluations of the session.
    /// </summary>
    public interface ITinnitusRepository : IModelRepository<TinnitusId, DateTime, ITinnitusReadModel>, IGlobalSingletonDependency
    {
    }
}
