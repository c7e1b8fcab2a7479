using System;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.OTObaseElements.Model.Interface.Storage
{
    /// <summary>
    /// The store the element data repository reads its models from.
    /// </summary>
    public interface IDataStore : IDataStorage<ElementId, DateTime>
    {
        ElementId Id { get; }
    }
}
