using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// The Reflex repository, over the command model type it hands out; one for the whole program.
    /// </summary>
    public interface IReflexRepository<TICmdModel> :
        IModelRepository<ReflexId, DateTime, TICmdModel, IReflexReadModel, List<ReflexTest>, IReflexTest>, IGlobalSingletonDependency
        where TICmdModel : ICommandModelAccess<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>>, ICommandModel<ReflexId, IDomainCommand<ReflexId>>
    {
    }
}
