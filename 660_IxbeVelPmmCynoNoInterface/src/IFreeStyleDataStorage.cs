using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.CynoNo.Interface
{
    /// <summary>
    /// The stored free-style tests of one ear, keyed by the date of measurement; the FreeStyle repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface IFreeStyleDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
