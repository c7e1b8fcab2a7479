/*
 * Binds left-ear and right-ear DP-gram curve storage to the shared OaeDataStorageSupplier. Each
 * class is registered under its own IDpDataStorageSupplier id, so each ear resolves to its own
 * store. The two classes differ only in the pair of data types they consume. The base class treats
 * the first as the curve measurement and the last as the probe-fit result, then pairs them by
 * action group.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

[RegisterType(typeof(IDpDataStorageSupplier<DpGramLId>))]
public class DpGramLDataStorageSupplier :
	OaeDataStorageSupplier<DpGramLId, DpCurve>,
	IDpDataStorageSupplier<DpGramLId> {
	public DpGramLDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }

    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Order matters because the base class reads the first entry as the curve type and the last as
    /// the probe-fit type, so swapping them changes which action is taken as which.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.DpGramLevelIn,
        DataType.ResultMeatalLeft
    };
}

[RegisterType(typeof(IDpDataStorageSupplier<DpGramRId>))]
public class DpGramRDataStorageSupplier :
	OaeDataStorageSupplier<DpGramRId, DpCurve>,
	IDpDataStorageSupplier<DpGramRId> {
	public DpGramRDataStorageSupplier(
		IMessenger messenger,
		IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers) { }

    public override IEnumerable<DataType> ConsumedDataTypes => _consumedDataTypes;

    /// <summary>
    /// Right-ear counterpart of the list above, in the same curve-then-probe-fit order.
    /// </summary>
    private static IEnumerable<DataType> _consumedDataTypes = new List<DataType>()
    {
        DataType.DpGramLevelOut,
        DataType.ResultMeatalRight
    };
}
