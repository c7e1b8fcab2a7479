using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.TorviLin.Interface
{
    /// <summary>
    /// The store of the speech audiograms, by model id and date of measurement.
    /// </summary>
    public interface ISpeechDataStorage : IDataStorage<SpeechId, DateTime>
    {
    }
}
