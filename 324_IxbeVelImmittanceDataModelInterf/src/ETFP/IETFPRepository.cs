using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    /// <summary>
    /// The ETFP repository, over the command model type it hands out; one for the whole program.
    /// </summary>
    public interface IETFPRepository<TICmdModel> :
        IModelRepository<ETFPId, DateTime, TICmdModel, IETFPReadModel, List<ETFPTest>, IETFPTest>, IGlobalSingletonDependency
        where TICmdModel : ICommandModelAccess<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>>, ICommandModel<ETFPId, IDomainCommand<ETFPId>>
    {
    }
}
