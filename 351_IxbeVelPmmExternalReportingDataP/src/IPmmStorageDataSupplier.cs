using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    /// <summary>
    /// The supplier of one ear's REM session data (PmmDataContainer) to the REM data stores, by which
    /// the DI container hands each store the supplier of its ear (written from its users: the stores
    /// take it, PmmStorageDataSupplier is registered as it). Like the other areas' suppliers, a
    /// storage-data supplier, and so a global singleton of the container.
    /// </summary>
    public interface IPmmStorageDataSupplier<TSupplierId> : IStorageDataSupplier<PmmDataContainer> where TSupplierId : AggregateId
    {
    }
}
