using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    /// <summary>
    /// Supplies the VSM speech-mapping measurements of one ear (TModelId's ear side) to the report
    /// data stores.
    /// </summary>
    public interface IVsmStorageDataSupplier<TModelId> : IStorageDataSupplier<VsmDataContainer>
        where TModelId : ModelIdWithEarSide, new()
    {
    }
}
