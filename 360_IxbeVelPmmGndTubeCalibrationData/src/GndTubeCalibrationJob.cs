/*
 * Turns supplied action records into tube calibration tests for one ear side. The generic store
 * plugs into DataStorageBase: each supplied ISolnotiaActionData is deserialized into a RemSession,
 * parsed by TubeCalibrationParser into a TubeCalibrationTest, stamped with the action time as its
 * measurement date and flagged read-only. Two closed subclasses fix the ear side by pairing a
 * model id type with a supplier id type, and each registers itself as the
 * ITubeCalibrationDataStorage for that side.
 */
using System;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;
using IxbeVel.Pmm.IxteFen;
using BriteMex.Data.RemHit.RemHit200;

namespace IxbeVel.Pmm.GndTubeCalibrationDataStore
{
    /// <summary>
    /// TModelId must be one of the two id types handled in CreateNewModelId, or creating a new id
    /// throws.
    /// </summary>
    public class GndTubeCalibrationDataStore<TModelId, TSupplierId> : DataStorageBase<TModelId, DateTime, TubeCalibrationTest, ISolnotiaActionData>, ITubeCalibrationDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// Used by every ExtractData call to turn raw action data into a RemSession.
        /// </summary>
        private readonly IPmmActionDeserializer _pmmActionDeserializer;
        public GndTubeCalibrationDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier,
                                           IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _pmmActionDeserializer = pmmActionDeserializer;
        }

        /// <summary>
        /// Picks the concrete id by comparing the generic argument at runtime; for example, the
        /// left-side store gets a new TubeCalibrationLId. Any other TModelId throws
        /// InvalidOperationException.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            if (typeof (TModelId) == typeof (TubeCalibrationLId))
            {
                // A concrete type cannot be converted straight to a type parameter, so the value
                // passes through object; the cast succeeds because the type check above matched.
                return (TModelId) (object) new TubeCalibrationLId();
            }
            if (typeof (TModelId) == typeof (TubeCalibrationRId))
            {
                return (TModelId) (object) new TubeCalibrationRId();
            }
            throw new InvalidOperationException("Unexpected type");
        }

        /// <summary>
        /// Returns null when the deserializer yields no session, so callers must handle supplied
        /// data that carries no test.
        /// </summary>
        protected override TubeCalibrationTest ExtractData(ISolnotiaActionData suppliedData)
        {
            RemSession remSession = _pmmActionDeserializer.Deserialize(suppliedData);
            if (remSession != null)
            {
                TubeCalibrationParser parser = new TubeCalibrationParser(remSession);
                // The resulting test holds at most one measurement, and none when the session has
                // no valid calibration curve.
                return parser.ParseTubeCalibrationTest();
            }
            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            // The action's own timestamp serves as the measurement date, not any time stored
            // inside the parsed session.
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Every test from this store is marked read-only, whatever the supplied data contains.
            return true;
        }

        public override bool Open(TModelId modelId)
        {
            throw new NotImplementedException();
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Left-ear store: pairs TubeCalibrationLId with LeftSupplierId, so its data comes from the
    /// left-side supplier.
    /// </summary>
    [RegisterType(typeof(ITubeCalibrationDataStorage<TubeCalibrationLId>))]
    public class GndTubeCalibrationLDataStore : GndTubeCalibrationDataStore<TubeCalibrationLId, LeftSupplierId>
    {
        public GndTubeCalibrationLDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<LeftSupplierId> dataSupplier,
                                           IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }

    /// <summary>
    /// Right-ear counterpart of the left store, pairing TubeCalibrationRId with RightSupplierId.
    /// </summary>
    [RegisterType(typeof(ITubeCalibrationDataStorage<TubeCalibrationRId>))]
    public class GndTubeCalibrationRDataStore : GndTubeCalibrationDataStore<TubeCalibrationRId, RightSupplierId>
    {
        public GndTubeCalibrationRDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<RightSupplierId> dataSupplier,
                                            IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }
}
