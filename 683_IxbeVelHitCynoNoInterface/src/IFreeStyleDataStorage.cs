using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.CynoNo.Interface
{
    /// <summary>
    /// The store of the free style test sets of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface IFreeStyleDataStorage<T> : IDataStorage<T, DateTime>
        where T : ModelIdWithEarSide
    {
    }
}
