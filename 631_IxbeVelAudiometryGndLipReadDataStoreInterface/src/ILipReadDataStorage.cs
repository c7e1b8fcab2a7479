using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;

namespace IxbeVel.Audiometry.GndLipReadDataStore.Interface
{
    /// <summary>
    /// The store of the lip reading tests, by model id and date of measurement.
    /// </summary>
    public interface ILipReadDataStorage : IDataStorage<LipReadId, DateTime>
    {
    }
}
