using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    /// <summary>
    /// Read side of one ear's FreeStyle tests; the properties read the current data set.
    /// </summary>
    public interface IFreeStyleReadModel<TModelId> : IReadModel<TModelId, DateTime, FreeStyleTest>
        where TModelId : AggregateId
    {
        IEnumerable<FreeStyleMeasurement> Measurements { get; }

        DateTime? ReferencedAudiogramDataId { get; }
    }
}
