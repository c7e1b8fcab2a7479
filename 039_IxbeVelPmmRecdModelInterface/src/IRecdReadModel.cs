using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    /// <summary>
    /// Read side of one ear's Recd tests; the properties read the current data set.
    /// </summary>
    public interface IRecdReadModel<TModelId> : IReadModel<TModelId, DateTime, RecdTest>
        where TModelId : AggregateId
    {
        RecdCouplerType CouplerType { get; }

        IEnumerable<RecdMeasurement> Measurements { get; }

        Earpiece RecdEarpiece { get; }

        DateTime? ReferencedAudiogramDataId { get; }

        DateTime? CouplerMeasurementDateTime { get; }
    }
}
