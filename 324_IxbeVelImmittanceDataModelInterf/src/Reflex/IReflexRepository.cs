using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// The Reflex repository, over the command model type it hands out.
    /// </summary>
    public interface IReflexRepository<TICmdModel> :
        IModelRepository<ReflexId, DateTime, TICmdModel, IReflexReadModel, List<ReflexTest>, IReflexTest>
        where TICmdModel : ICommandModelAccess<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>>, ICommandModel<ReflexId, IDomainCommand<ReflexId>>
    {
    }
}
