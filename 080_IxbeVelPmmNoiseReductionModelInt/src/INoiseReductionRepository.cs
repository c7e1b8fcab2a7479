/*
 * Defines the repository contract for noise reduction models keyed by an AggregateId type and a
 * DateTime. It joins two IModelRepository shapes, one with command and read models and one with
 * the read model only, is marked IGlobalSingletonDependency, and adds GetLatest.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    public interface INoiseReductionRepository<TModelId> : 
        IGlobalSingletonDependency,
        IModelRepository<TModelId, DateTime, 
            INoiseReductionCmdModel<TModelId>, 
            INoiseReductionReadModel<TModelId>>,
        IModelRepository<TModelId, DateTime, INoiseReductionReadModel<TModelId>>
        where TModelId : AggregateId
    {
        /// <summary>
        /// Takes no identifier and returns a test rather than a model.
        /// </summary>
        NoiseReductionTest GetLatest();
    }
}
