using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.DliModel.Interface;

namespace IxbeVel.Audiometry.AlneNo.Interface
{
    /// <summary>
    /// The store of the DLI (difference limen for intensity) tests, by model id and date of measurement.
    /// </summary>
    public interface IDliDataStorage : IDataStorage<DliId, DateTime>
    {
    }
}
