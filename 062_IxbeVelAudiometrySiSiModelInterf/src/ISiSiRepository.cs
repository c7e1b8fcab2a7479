using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    /// <summary>
    /// The SISI tests of the session.
    /// </summary>
    public interface ISiSiRepository : IModelRepository<SiSiId, DateTime, ISiSiReadModel>, IGlobalSingletonDependency
    {
    }
}
