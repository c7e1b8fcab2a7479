using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    /// <summary>
    /// Command side of one ear's NoiseReduction tests.
    /// </summary>
    public interface INoiseReductionCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, INoiseReductionReadModel<TModelId>, NoiseReductionTest>
        where TModelId : AggregateId
    {
    }
}
