using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.TelbeNix.Interface
{
    /// <summary>
    /// The stored REUR tests of one ear, keyed by the date of measurement; the Reur repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface IReurDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
