using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.GndRearDataStore.Interface
{
    /// <summary>
    /// The stored REAR tests of one ear, keyed by the date of measurement; the Rear repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface IRearDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
