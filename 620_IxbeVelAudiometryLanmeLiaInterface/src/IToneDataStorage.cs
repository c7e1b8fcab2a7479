using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;

namespace IxbeVel.Audiometry.LanmeLia.Interface
{
    /// <summary>
    /// The store of the tone audiograms, by model id and date of measurement.
    /// </summary>
    public interface IToneDataStorage : IDataStorage<ToneId, DateTime>
    {
    }
}
