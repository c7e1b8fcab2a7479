/*
 * Binds left-ear and right-ear DP I/O curve storage to the shared OaeDataStorageSupplier, each
 * under its own IDpDataStorageSupplier id. As with the DP-gram suppliers, each class only names
 * the two data types it consumes, curve type first and meatal probe-fit type second.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

[RegisterType(typeof(IDpDataStorageSupplier<DpIoLId>))]
public class DpIoLDataStorageSupplier :
	OaeDataStorageSupplier<DpIoLId, DpCurve>,
	IDpDataStorageSupplier<DpIoLId> {
	public DpIoLDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }

    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// The base class takes the first entry as the measurement type and the last as the probe-fit
    /// type, so this order must be kept.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.DpIoLevelIn,
        DataType.ResultMeatalLeft
    };
}

[RegisterType(typeof(IDpDataStorageSupplier<DpIoRId>))]
public class DpIoRDataStorageSupplier :
	OaeDataStorageSupplier<DpIoRId, DpCurve>,
	IDpDataStorageSupplier<DpIoRId> {
	public DpIoRDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }

    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Right-ear pair, in the same curve-then-probe-fit order.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.DpIoLevelOut,
        DataType.ResultMeatalRight
    };
}
