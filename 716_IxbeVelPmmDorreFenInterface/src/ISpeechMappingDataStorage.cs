using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.DorreFen.Interface
{
    /// <summary>
    /// The stored speech mapping tests of one ear, keyed by the date of measurement.
    /// </summary>
    public interface ISpeechMappingDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
