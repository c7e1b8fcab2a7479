/*
 * Keeps RECD test results that arrive as supplied action data, one store per ear. Each supplied
 * action is deserialized into a session, parsed by RecdParser into a RecdTest, dated with the
 * action time and marked read-only before the result goes to DataStorageBase. The left and right
 * subclasses bind the generic store to each ear's model id and supplier id and register it for
 * dependency injection. Open and Close throw, so stored results can't be edited.
 */
namespace IxbeVel.Pmm.GndRecdDataStore
{
    // Suppose to be an Observable Data Store that contains all analysis result from 'Pmm Analysis Modules'

    using System;
    using IxbeVel.Pmm.ActionDeserializer.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Interface;
    using NorsaVel.DataStorage;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;
    using RecdModel.Interface;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using IxbeVel.Pmm.IxteFen;

    /// <summary>
    /// TModelId must be RecdLId or RecdRId at run time, or CreateNewModelId throws, even though the
    /// constraint accepts any ModelIdWithEarSide with a parameterless constructor.
    /// </summary>
    public class GndRecdDataStore<TModelId, TSupplierId> : DataStorageBase<TModelId, DateTime, RecdTest, ISolnotiaActionData>,
        IRecdDataStorage<TModelId>
        where TModelId : Pmm.Interface.ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        private readonly IPmmActionDeserializer _pmmActionDeserializer;

        public GndRecdDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _pmmActionDeserializer = pmmActionDeserializer;
        }

        /// <summary>
        /// Picks the concrete id by comparing the runtime type of TModelId. The cast goes through
        /// object because a concrete type can't be cast straight to a type parameter. For TModelId
        /// = RecdRId, the first check fails and the second returns a new RecdRId.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            // TModelId is either RecdLId or RecdRId
            var recdLId = typeof (TModelId);

            if (recdLId == typeof (RecdLId))
                return (TModelId) (object) new RecdLId();

            var recdRId = typeof (TModelId);
            if (recdRId == typeof (RecdRId))
                return (TModelId) (object) new RecdRId();

            throw new InvalidOperationException("Unexpected type");
        }

        /// <summary>
        /// Returns null when the deserializer yields no session. Otherwise the parser gets the
        /// session and the referenced audiogram id, which is read from the same supplied data.
        /// </summary>
        protected override RecdTest ExtractData(ISolnotiaActionData suppliedData)
        {
            var recdSession = _pmmActionDeserializer.Deserialize(suppliedData);

            if (recdSession != null)
            {
                var recdParser = new RecdParser(recdSession, RemParser.ExtractReferencedAudiogramDataId(suppliedData));

                return recdParser.ParseRecdTest();
            }

            return null;
        }

        /// <summary>
        /// The stored date is the time of the action, not the coupler measurement time held inside
        /// the RecdTest.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Returns true for every input, matching Open and Close below, which refuse editing.
        /// </summary>
        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            return true;
        }

        /// <summary>
        /// The stored actions are read only; they are never opened for editing.
        /// </summary>
        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        /// <summary>
        /// Throws for every id, as Open does.
        /// </summary>
        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }

    /// <summary>
    /// The left store is registered under the open generic IRecdDataStorage&lt;&gt; as well as
    /// under IRecdDataStorage&lt;RecdLId&gt;. The right store is registered only under its closed
    /// type.
    /// </summary>
    [RegisterType(typeof (IRecdDataStorage<>))]
    [RegisterType(typeof(IRecdDataStorage<RecdLId>))]
    public class GndRecdLDataStore : GndRecdDataStore<RecdLId, Pmm.Interface.LeftSupplierId>
    {
        public GndRecdLDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<Pmm.Interface.LeftSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }

    [RegisterType(typeof (IRecdDataStorage<RecdRId>))]
    public class GndRecdRDataStore : GndRecdDataStore<RecdRId, Pmm.Interface.RightSupplierId>
    {
        public GndRecdRDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<Pmm.Interface.RightSupplierId> dataSupplier,
            IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }
}
