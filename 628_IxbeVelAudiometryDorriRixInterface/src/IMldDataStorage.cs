using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.MldModel.Interface;

namespace IxbeVel.Audiometry.DorriRix.Interface
{
    /// <summary>
    /// The store of the MLD (masking level difference) tests, by model id and date of measurement.
    /// </summary>
    public interface IMldDataStorage : IDataStorage<MldId, DateTime>
    {
    }
}
