/*
 * Turns the stored REM actions of one ear into read-only REAR tests, each keyed by the time its
 * action was recorded. The generic class fills the hooks of DataStorageBase. ExtractData
 * deserializes the action and parses it, ExtractDateOfMeasurement and ExtractReadOnly supply the
 * key and the read-only flag, and CreateNewModelId gives a fresh id. GndRearLDataStore and
 * GndRearRDataStore close the class over a left or right id and supplier type, and each is
 * registered as the IRearDataStorage of its own id type.
 */
using System;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.GndRearDataStore.Interface;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.RearDataParser;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.GndRearDataStore
{
    /// <summary>
    /// Data store for one ear's REAR tests read from the stored REM actions: each action's session
    /// goes through the REAR parser (201) and is stamped with the action's time, as the sibling Gnd
    /// stores (RECD, tube calibration) do.
    /// </summary>
    public class GndRearDataStore<TModelId, TSupplierId> : DataStorageBase<TModelId, DateTime, RearTest, ISolnotiaActionData>,
        IRearDataStorage<TModelId>
        where TModelId : Pmm.Interface.ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        private readonly IPmmActionDeserializer _pmmActionDeserializer;

        public GndRearDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _pmmActionDeserializer = pmmActionDeserializer;
        }

        protected override TModelId CreateNewModelId()
        {
            // The new() constraint on TModelId makes this possible. Each call gives a fresh id of
            // the closed type, for example a RearLId in GndRearLDataStore.
            return new TModelId();
        }

        protected override RearTest ExtractData(ISolnotiaActionData suppliedData)
        {
            // When the deserializer returns null, this method returns null and no parser is built.
            var remSession = _pmmActionDeserializer.Deserialize(suppliedData);
            // The parser gets the session together with the referenced audiogram data id.
            // RemParser extracts that id from the same raw action, not from the deserialized
            // session.
            return remSession == null ? null : new RearParser(remSession, RemParser.ExtractReferencedAudiogramDataId(suppliedData)).ParseRearTest();
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Every test is flagged read-only whatever the action holds, which goes with Open and
            // Close refusing to open data for editing.
            return true;
        }

        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }

    /// <summary>
    /// TSupplierId only picks which supplier the container injects. Resolving
    /// IRearDataStorage&lt;RearLId&gt; gives this store, fed by the
    /// ISolnotiaPmmActionSupplier&lt;LeftSupplierId&gt;.
    /// </summary>
    [RegisterType(typeof(IRearDataStorage<RearLId>))]
    public class GndRearLDataStore : GndRearDataStore<RearLId, Pmm.Interface.LeftSupplierId>
    {
        public GndRearLDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<Pmm.Interface.LeftSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }

    [RegisterType(typeof(IRearDataStorage<RearRId>))]
    public class GndRearRDataStore : GndRearDataStore<RearRId, Pmm.Interface.RightSupplierId>
    {
        public GndRearRDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<Pmm.Interface.RightSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }
}
