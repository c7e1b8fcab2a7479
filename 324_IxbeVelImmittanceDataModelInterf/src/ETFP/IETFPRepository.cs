using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    /// <summary>
    /// The ETFP repository, over the command model type it hands out.
    /// </summary>
    public interface IETFPRepository<TICmdModel> :
        IModelRepository<ETFPId, DateTime, TICmdModel, IETFPReadModel, List<ETFPTest>, IETFPTest>
        where TICmdModel : ICommandModelAccess<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>>, ICommandModel<ETFPId, IDomainCommand<ETFPId>>
    {
    }
}
