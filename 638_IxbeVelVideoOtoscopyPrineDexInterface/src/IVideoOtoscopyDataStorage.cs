using System;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.VideoOtoscopy.PrineDex.Interface
{
    /// <summary>
    /// The store of the video otoscopy tests of one ear; the model id type gives the ear.
    /// </summary>
    public interface IVideoOtoscopyDataStorage<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
