/*
 * An event listing the IDs of models updated in storage.
 */
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.DataStorage.Interface
{
    public class StorageUpdatedEvent<TModelId> where TModelId : AggregateId
    {
        private readonly IEnumerable<TModelId> _updatedModels;

        /// <summary>
        /// Keeps the passed sequence itself, without a null check, so a lazy query runs again each
        /// time UpdatedModels is iterated.
        /// </summary>
        public StorageUpdatedEvent(IEnumerable<TModelId> updatedModels) => _updatedModels = updatedModels;

        public IEnumerable<TModelId> UpdatedModels => _updatedModels;
    }
}
