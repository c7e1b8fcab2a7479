/*
 * Event holding the ids of the storage models that were updated; UpdatedModels returns the same
 * sequence given to the constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Collections.Generic;

namespace IxbeVel.Immittance.DataStorage.Interface
{
  /// <summary>
  /// Data storage was updated
  /// </summary>
  public class StorageUpdatedEvent<TID> where TID : AggregateId
  {
    private readonly IEnumerable<TID> _updatedModels;

    public StorageUpdatedEvent(IEnumerable<TID> updatedModels)
    {
      // No null check is made, so a null sequence is handed back unchanged.
      _updatedModels = updatedModels;
    }

    public IEnumerable<TID> UpdatedModels
    {
      get { return _updatedModels; }
    }
  }
}
