/*
 * Declares the rear repository contract keyed by an AggregateId type and DateTime, covering both
 * command/read models and read-only models. GetLatest takes no identifier.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.RearModel.Interface
{
    public interface IRearRepository<TModelId> : IGlobalSingletonDependency,
        IModelRepository<TModelId, DateTime, IRearCmdModel<TModelId>, IRearReadModel<TModelId>>,
        IModelRepository<TModelId, DateTime, IRearReadModel<TModelId>> 
        where TModelId : AggregateId
    {
        RearTest GetLatest();
    }
}
