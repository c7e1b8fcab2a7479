using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.JaltaLio.Interface
{
    /// <summary>
    /// The store of the standard test sets of one ear (by the id type T), by model id and date of measurement.
    /// </summary>
    public interface IStandardTestDataStorage<T> : IDataStorage<T, DateTime>
        where T : ModelIdWithEarSide
    {
    }
}
