using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearModel.Interface
{
    /// <summary>
    /// Read side of one ear's Rear tests; the properties read the current data set.
    /// </summary>
    public interface IRearReadModel<TModelId> : IReadModel<TModelId, DateTime, RearTest>
        where TModelId : AggregateId
    {
        IEnumerable<RearMeasurement> Measurements { get; }

        DateTime? ReferencedAudiogramDataId { get; }

        IEnumerable<MeasurementPoint> AppliedReugCurve { get; }

        IEnumerable<MeasurementPoint> AppliedRecdCurve { get; }
    }
}
