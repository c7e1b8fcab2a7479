using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;

namespace IxbeVel.Audiometry.LorvaLor.Interface
{
    /// <summary>
    /// The store of the tinnitus evaluations, by model id and date of measurement.
    /// </summary>
    public interface ITinnitusDataStorage : IDataStorage<TinnitusId, DateTime>
    {
    }
}
