using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FendeMex.Interface
{
    /// <summary>
    /// The stored REOR tests of one ear, keyed by the date of measurement; the Reor repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface IReorDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
