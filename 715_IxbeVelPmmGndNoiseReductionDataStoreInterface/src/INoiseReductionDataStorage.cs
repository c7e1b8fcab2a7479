using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.GndNoiseReductionDataStore.Interface
{
    /// <summary>
    /// The stored noise reduction tests of one ear, keyed by the date of measurement.
    /// </summary>
    public interface INoiseReductionDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
