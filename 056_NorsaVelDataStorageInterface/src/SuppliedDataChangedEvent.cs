/*
 * An event naming, by Guid, the data store whose supplied data changed.
 */
using System;

namespace NorsaVel.DataStorage.Interface
{
    public sealed class SuppliedDataChangedEvent
    {
        public Guid DataStoreId { get; private set; }
        public SuppliedDataChangedEvent(Guid dataStoreId) => DataStoreId = dataStoreId;
    }
}
