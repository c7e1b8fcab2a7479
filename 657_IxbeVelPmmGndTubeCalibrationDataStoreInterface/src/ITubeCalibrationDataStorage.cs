using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface
{
    /// <summary>
    /// The stored tube calibration tests of one ear, keyed by the date of measurement; the TubeCalibration repository
    /// of that ear reads them through this interface.
    /// </summary>
    public interface ITubeCalibrationDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
