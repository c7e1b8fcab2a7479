using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DrariTor.Interface
{
    /// <summary>
    /// The store of the DP-gram sessions of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface IDpGramDataStorage<T> : IDataStorage<T, DateTime>
        where T : AggregateId
    {
    }

    /// <summary>
    /// The store of the DP-IO sessions of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface IDpIoDataStorage<T> : IDataStorage<T, DateTime>
        where T : AggregateId
    {
    }
}
