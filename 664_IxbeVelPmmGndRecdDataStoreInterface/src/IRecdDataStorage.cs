using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.GndRecdDataStore.Interface
{
    /// <summary>
    /// The stored RECD tests of one ear, keyed by the date of measurement; the Recd repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface IRecdDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
