/*
 * Binds four TE and SE OAE storage suppliers, one per method and ear, to the shared
 * OaeDataStorageSupplier using TeSeOaeData curves. Each is registered under its own
 * ITeSeDataStorageSupplier id. The classes differ only in their id type and the two data types
 * they consume. The OAE result type comes first and the same ear's meatal result second, which the
 * base class uses as the probe-fit source when pairing by action group.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

[RegisterType(typeof(ITeSeDataStorageSupplier<TeOaeLId>))]
public class TeOaeLDataStorageSupplier :
	OaeDataStorageSupplier<TeOaeLId, TeSeOaeData>,
	ITeSeDataStorageSupplier<TeOaeLId> {
	public TeOaeLDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }
	
    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Kept in curve-then-probe-fit order, because the base class takes the first entry as the
    /// measurement type and the last as the probe-fit type.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.ResultTeoaeLeft,
        DataType.ResultMeatalLeft
    };
}

[RegisterType(typeof(ITeSeDataStorageSupplier<TeOaeRId>))]
public class TeOaeRDataStorageSupplier :
	OaeDataStorageSupplier<TeOaeRId, TeSeOaeData>,
	ITeSeDataStorageSupplier<TeOaeRId> {
	public TeOaeRDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }
	
    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Both entries are right-side types, so measurements are only paired with a probe-fit from the
    /// same ear.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.ResultTeoaeRight,
        DataType.ResultMeatalRight
    };
}

[RegisterType(typeof(ITeSeDataStorageSupplier<SeOaeLId>))]
public class SeOaeLDataStorageSupplier :
	OaeDataStorageSupplier<SeOaeLId, TeSeOaeData>,
	ITeSeDataStorageSupplier<SeOaeLId> {
	public SeOaeLDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }
	
    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// SE suppliers share TeSeOaeData with the TE ones, so only this data type tells SE actions
    /// apart from TE actions.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.ResultSeoaeLeft,
        DataType.ResultMeatalLeft
    };
}

[RegisterType(typeof(ITeSeDataStorageSupplier<SeOaeRId>))]
public class SeOaeRDataStorageSupplier :
	OaeDataStorageSupplier<SeOaeRId, TeSeOaeData>,
	ITeSeDataStorageSupplier<SeOaeRId> {
	public SeOaeRDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }
	
    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Same order rule as the other lists, with the SE result first and the meatal result second.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.ResultSeoaeRight,
        DataType.ResultMeatalRight
    };
}
