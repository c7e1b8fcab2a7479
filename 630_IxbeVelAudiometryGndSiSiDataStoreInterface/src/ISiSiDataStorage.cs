using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;

namespace IxbeVel.Audiometry.GndSiSiDataStore.Interface
{
    /// <summary>
    /// The store of the SISI tests, by model id and date of measurement.
    /// </summary>
    public interface ISiSiDataStorage : IDataStorage<SiSiId, DateTime>
    {
    }
}
