using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.VelvoVia.Interface
{
    /// <summary>
    /// The store of the loudness scalings of one ear (the id type gives the ear), by model id and date of measurement.
    /// </summary>
    public interface ILoudnessScalingDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
