using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;

namespace IxbeVel.Audiometry.WeltaBex.Interface
{
    /// <summary>
    /// The store of the Bekesy tests, by model id and date of measurement.
    /// </summary>
    public interface IBekesyDataStorage : IDataStorage<BekesyId, DateTime>
    {
    }
}
