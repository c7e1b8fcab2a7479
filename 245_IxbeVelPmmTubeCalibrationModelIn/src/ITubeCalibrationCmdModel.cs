using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    /// <summary>
    /// Command side of one ear's TubeCalibration tests.
    /// </summary>
    public interface ITubeCalibrationCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, ITubeCalibrationReadModel<TModelId>, TubeCalibrationTest>
        where TModelId : AggregateId
    {
    }
}
