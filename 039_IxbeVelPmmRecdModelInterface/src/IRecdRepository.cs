using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    /// <summary>
    /// The Recd tests of one ear, a global singleton; versions are keyed by DateTime.
    /// </summary>
    public interface IRecdRepository<TModelId> : IGlobalSingletonDependency,
        IModelRepository<TModelId, DateTime, IRecdCmdModel<TModelId>, IRecdReadModel<TModelId>>,
        IModelRepository<TModelId, DateTime, IRecdReadModel<TModelId>>
        where TModelId : AggregateId
    
    {
    }
}
