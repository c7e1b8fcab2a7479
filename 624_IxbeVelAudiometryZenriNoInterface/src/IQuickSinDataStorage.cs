using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;

namespace IxbeVel.Audiometry.ZenriNo.Interface
{
    /// <summary>
    /// The store of the QuickSIN tests, by model id and date of measurement.
    /// </summary>
    public interface IQuickSinDataStorage : IDataStorage<QuickSinId, DateTime>
    {
    }
}
