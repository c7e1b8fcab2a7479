using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataStorage.Interface
{
  /// <summary>
  /// Data storage gets unreliable, previous data is cleared and the storage is initialized with a new batch of data 
  /// </summary>
  public class StorageResetEvent<TID> : AggregateId
  {
  }
}
