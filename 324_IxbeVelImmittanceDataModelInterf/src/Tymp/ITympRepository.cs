using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    /// <summary>
    /// The Tymp repository, over the command model type it hands out; one for the whole program.
    /// </summary>
    public interface ITympRepository<TICmdModel> :
        IModelRepository<TympId, DateTime, TICmdModel, ITympReadModel, List<TympTest>, ITympTest>, IGlobalSingletonDependency
        where TICmdModel : ICommandModelAccess<TympId, DateTime, ITympReadModel, List<TympTest>>, ICommandModel<TympId, IDomainCommand<TympId>>
    {
    }
}
