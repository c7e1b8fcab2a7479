using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.AblbModel.Interface;

namespace IxbeVel.Audiometry.ZalsaTo.Interface
{
    /// <summary>
    /// The store of the ABLB (alternate binaural loudness balance) tests, by model id and date of measurement.
    /// </summary>
    public interface IAblbDataStorage : IDataStorage<AblbId, DateTime>
    {
    }
}
