using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    /// <summary>
    /// Read side of one ear's TubeCalibration tests; the properties read the current data set.
    /// </summary>
    public interface ITubeCalibrationReadModel<TModelId> : IReadModel<TModelId, DateTime, TubeCalibrationTest>
        where TModelId : AggregateId
    {
        IEnumerable<Measurement> Measurements { get; }

        DateTime? ReferencedAudiogramDataId { get; }

        DateTime? ReferenceMicCalibrationDate { get; }
    }
}
