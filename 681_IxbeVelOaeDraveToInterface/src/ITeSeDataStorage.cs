using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DraveTo.Interface
{
    /// <summary>
    /// The store of the TE sessions of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface ITeSeDataStorage<T> : IDataStorage<T, DateTime>
        where T : AggregateId
    {
    }

    /// <summary>
    /// The store of the SE sessions of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface ISeDataStorage<T> : IDataStorage<T, DateTime>
        where T : AggregateId
    {
    }
}
