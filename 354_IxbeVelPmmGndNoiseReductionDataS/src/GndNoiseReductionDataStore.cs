/*
 * Turns supplied action records into noise reduction tests for one ear side. The base class
 * receives the messenger, supplier and logger, and the methods overridden here supply its
 * per-record hooks: a fresh model id, the parsed test, the measurement time and the read-only
 * flag. To get the test, ExtractData deserializes the record into a session. It then hands that
 * session to NoiseReductionParser, together with the referenced audiogram id read from the same
 * record.
 */
using NorsaVel.DataStorage;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Pmm.GndNoiseReductionDataStore.Interface;
using System;
using IxbeVel.Pmm.IxteFen;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.RemHit.Rem200_7XML;

namespace IxbeVel.Pmm.GndNoiseReductionDataStore
{
    public class GndNoiseReductionDataStore<TModelId, TSupplierId> : DataStorageBase<TModelId, DateTime, NoiseReductionTest, ISolnotiaActionData>, INoiseReductionDataStorage<TModelId>
    where TModelId : ModelIdWithEarSide, new()
    where TSupplierId : AggregateId
    {
        /// <summary>
        /// Only ExtractData uses this deserializer.
        /// </summary>
        private readonly IPmmActionDeserializer _pmmActionDeserializer;

        /// <summary>
        /// TSupplierId appears only here, to type the supplier handed to the base.
        /// </summary>
        public GndNoiseReductionDataStore(IMessenger messenger,
            ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier, IPmmActionDeserializer deserializer, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _pmmActionDeserializer = deserializer;
        }

        protected override TModelId CreateNewModelId()
        {
            // The id is chosen by comparing TModelId with the two known types, and the cast goes
            // through object because a concrete type cannot be converted straight to a type
            // parameter. For NoiseReductionLId the first branch is taken. Any other type that
            // meets the constraints throws.
            if (typeof (TModelId) == typeof (NoiseReductionLId)) {
                return (TModelId) (object) new NoiseReductionLId();
            }
            if (typeof (TModelId) == typeof (NoiseReductionRId)) {
                return (TModelId) (object) new NoiseReductionRId();
            }
            throw new InvalidOperationException("Unexpected type");
        }

        protected override NoiseReductionTest ExtractData(ISolnotiaActionData suppliedData)
        {
            var remSession = _pmmActionDeserializer.Deserialize(suppliedData);

            // If deserialization yields no session, the method returns null instead of building a
            // parser.
            if (remSession != null) {
                var noiseReductionParser = new NoiseReductionParser(remSession, RemParser.ExtractReferencedAudiogramDataId(suppliedData));
                return noiseReductionParser.ParseNoiseReductionTest();
            }

            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            // The date is the record's action time, not any timestamp inside the deserialized
            // session.
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Every record is reported read-only, whatever its content.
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
}
