using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataStorage.Interface
{
  /// <summary>
  /// Indicates that the storage finished initializing the previous batch of data and ready to store more
  /// </summary>
  public sealed class StorageExtendedEvent<TID> where TID : AggregateId
  {
  }
}
