using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.MldModel.Interface
{
    /// <summary>
    /// The MLD tests of the session.
    /// </summary>
    public interface IMldRepository : IModelRepository<MldId, DateTime, IMldReadModel>, IGlobalSingletonDependency
    {
    }
}
