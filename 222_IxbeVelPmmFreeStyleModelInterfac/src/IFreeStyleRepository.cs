/*
 * Singleton-registered repository contract for FreeStyle models, keyed by an AggregateId-derived
 * id with a DateTime second key, combining command-and-read and read-only repository roles.
 */
using NorsaVel.DataModel.Interface;
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    public interface IFreeStyleRepository<TModelId>
        : IGlobalSingletonDependency, IModelRepository<TModelId, DateTime, IFreeStyleCmdModel<TModelId>, IFreeStyleReadModel<TModelId>>, IModelRepository<TModelId, DateTime, IFreeStyleReadModel<TModelId>>
        where TModelId : AggregateId
    {
        /// <summary>
        /// Adds a query returning a whole FreeStyleTest instead of a single model.
        /// </summary>
        FreeStyleTest GetLatest();
    }
}
