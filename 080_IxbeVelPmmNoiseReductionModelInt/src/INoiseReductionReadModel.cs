using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    /// <summary>
    /// Read side of one ear's NoiseReduction tests.
    /// </summary>
    public interface INoiseReductionReadModel<TModelId> : IReadModel<TModelId, DateTime, NoiseReductionTest>
        where TModelId : AggregateId
    {    }
}
