/*
 * Specializes the generic model repository for ReorTest command and read models, with DateTime as
 * its second type argument, and registers it as a global singleton.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    public interface IReorRepository<TModelId> : IModelRepository<TModelId, DateTime, IReorCmdModel<TModelId>, IReorReadModel<TModelId>>, IGlobalSingletonDependency where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// Returns a ReorTest directly instead of a read model.
        /// </summary>
        ReorTest GetLatest ();
    }
}
