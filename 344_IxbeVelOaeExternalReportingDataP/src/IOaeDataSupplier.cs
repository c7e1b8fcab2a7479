using BriteMex.Plugin.Oae.Common.Types;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

/// <summary>
/// Supplies the OAE curves of one model id (one data type and ear) that the kernel hands to the
/// external reporting, as data containers of the given curve type.
/// </summary>
public interface IOaeDataSupplier<TModelId, TSourceDataType> : IStorageDataSupplier<OaeDataContainer<TSourceDataType>>
    where TSourceDataType : class, ICurve, new()
{
}

/// <summary>
/// The DP-gram and DP-I/O suppliers, one per model id.
/// </summary>
public interface IDpDataStorageSupplier<TModelId> : IOaeDataSupplier<TModelId, DpCurve>
{
}

/// <summary>
/// The TE and SE suppliers, one per model id.
/// </summary>
public interface ITeSeDataStorageSupplier<TModelId> : IOaeDataSupplier<TModelId, TeSeOaeData>
{
}
