/*
 * Declares an empty event, generic over the model ID type, carrying no data.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.DataStorage.Interface
{
    public class StorageResetEvent<TModelId> where TModelId : AggregateId
    {

    }
}
