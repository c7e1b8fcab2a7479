using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.QuickSinModel.Interface
{
    /// <summary>
    /// The QuickSIN tests of the session.
    /// </summary>
    public interface IQuickSinRepository : IModelRepository<QuickSinId, DateTime, IQuickSinReadModel>, IGlobalSingletonDependency
    {
    }
}
