/*
 * Turns stored actions into read-only free-style test models by overriding the hooks of
 * DataStorageBase. ExtractData first deserializes an action into a session and then hands that
 * session, together with the audiogram id read from the raw action, to FreeStyleParser to build
 * the test. The measurement date comes straight from the action time, and every entry reports
 * itself as read-only. Open and Close always throw. The two concrete stores fix the model id and
 * supplier id for the L and R variants and register themselves under the matching interface.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.CynoNo.Interface;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;

namespace IxbeVel.Pmm.CynoNo
{
	/// <summary>
	/// TModelId needs a parameterless constructor because CreateNewModelId builds ids with new
	/// TModelId(), while TSupplierId only selects which action supplier is injected.
	/// </summary>
	public class CynoNo<TModelId, TSupplierId> : DataStorageBase<TModelId, DateTime, FreeStyleTest, ISolnotiaActionData>, IFreeStyleDataStorage<TModelId>
		where TModelId : ModelIdWithEarSide, new()
		where TSupplierId : AggregateId
	{
		private readonly IPmmActionDeserializer _pmmActionDeserializer;

		public CynoNo(IMessenger messenger, ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier, IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
			: base(messenger, dataSupplier, logger)
		{
			_pmmActionDeserializer = pmmActionDeserializer;
		}

		protected override TModelId CreateNewModelId()
		{
			return new TModelId();
		}

		protected override FreeStyleTest ExtractData(ISolnotiaActionData suppliedData)
		{
			RemSession pmmSession = _pmmActionDeserializer.Deserialize(suppliedData);
			// When the deserializer yields no session, the result is null rather than an
			// exception, and the parser is never built.
			if (pmmSession != null)
			{
				// The referenced audiogram id comes from the raw action data, not from the
				// deserialized session.
				var remParser = new FreeStyleParser(pmmSession, RemParser.ExtractReferencedAudiogramDataId(suppliedData));
				return remParser.ParseFreeStyleTest();
			}

			return null;
		}

		protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
		{
			// The date is the action's own time, so it does not depend on whether deserialization
			// succeeds.
			return suppliedData.ActionTime;
		}

		protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
		{
			// Every entry is read-only whatever its content, which is consistent with Open and
			// Close refusing to edit.
			return true;
		}

		/// <summary>
		/// The stored actions are read only; they are never opened for editing.
		/// </summary>
		public override bool Open(TModelId modelId)
		{
			throw new NotSupportedException("We do not support open and close of data for editing.");
		}

		public override bool Close(TModelId modelId)
		{
			// Close throws just as Open does, so callers cannot pair these calls on these stores.
			throw new NotSupportedException("We do not support open and close of data for editing.");
		}
	}

	/// <summary>
	/// Registered as the implementation for the L model id, using the left supplier.
	/// </summary>
	[RegisterType(typeof(IFreeStyleDataStorage<FreeStyleLId>))]
	public class SolnotiaFreeStyleLDataStore : CynoNo<FreeStyleLId, LeftSupplierId>
	{
		public SolnotiaFreeStyleLDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<LeftSupplierId> dataSupplier, IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
			: base(messenger, dataSupplier, pmmActionDeserializer, logger)
		{

		}
	}

	/// <summary>
	/// Registered as the implementation for the R model id, using the right supplier.
	/// </summary>
	[RegisterType(typeof(IFreeStyleDataStorage<FreeStyleRId>))]
	public class SolnotiaFreeStyleRDataStore : CynoNo<FreeStyleRId, RightSupplierId>
	{
		public SolnotiaFreeStyleRDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<RightSupplierId> dataSupplier, IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
			: base(messenger, dataSupplier, pmmActionDeserializer, logger)
		{

		}
	}
}
