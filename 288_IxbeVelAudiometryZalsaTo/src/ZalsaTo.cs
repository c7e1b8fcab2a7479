/*
 * Provides the ABLB test store as the registered IAblbDataStorage, building each model from
 * supplied action data. The deserializer decodes the data, the result is cast to an audio session
 * and wrapped in the parser model. The measurement date is the action time. Every record is marked
 * read-only, and opening or closing for editing throws.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;
using IxbeVel.Audiometry.ZalsaTo.Interface;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ZalsaTo
{
    [RegisterType(typeof(IAblbDataStorage))]
    public class ZalsaTo : DataStorageBase<AblbId, DateTime, AblbTest, ISolnotiaActionData>, IAblbDataStorage
    {
        private readonly IAudiometryActionDeserializer _actionDeserializer;
        public ZalsaTo(IMessenger messenger, ISolnotiaAudActionSupplier audActionSupplier,IAudiometryActionDeserializer audActionDeserializer, ILogger logger) : base(messenger, audActionSupplier, logger)
        {
            _actionDeserializer = audActionDeserializer;
        }

        protected override AblbId CreateNewModelId() => new AblbId();

        /// <summary>
        /// A deserialized object that is not a TAudioSession makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override AblbTest ExtractData(ISolnotiaActionData suppliedData)
        {
            var test = _actionDeserializer.Deserialize(suppliedData);
            if (test != null)
                return new AblbParser((TAudioSession)test);
            // A null result from the deserializer produces no model.
            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData) => suppliedData.ActionTime;

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData) => true;

        /// <summary>
        /// Rejected because every record is read-only, as ExtractReadOnly always returns true.
        /// </summary>
        public override bool Open(AblbId modelId) => throw new NotSupportedException("We do not support open and close of data for editing.");

        public override bool Close(AblbId modelId) => throw new NotSupportedException("We do not support open and close of data for editing.");
    }
}
