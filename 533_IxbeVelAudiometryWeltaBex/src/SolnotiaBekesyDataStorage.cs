/*
 * Supplies Bekesy test data to the data storage framework by turning each supplied action into a
 * read-only BekesyTest. The base class calls the overridden hooks. ExtractData deserializes the
 * action into an audio session and hands it to BekesyParser, the measurement date is the action's
 * own time, and each entry is flagged read-only. Requests to open or close an entry for editing
 * throw NotSupportedException.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.WeltaBex.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;
using System;

namespace IxbeVel.Audiometry.WeltaBex
{
    /// <summary>
    /// Registered with the DI container as the implementation of IBekesyDataStorage.
    /// </summary>
    [RegisterType(typeof(IBekesyDataStorage))]
    public class SolnotiaBekesyDataStorage : DataStorageBase<BekesyId, DateTime, BekesyTest, ISolnotiaActionData>, IBekesyDataStorage
    {
        private readonly IAudiometryActionDeserializer _actionDeserializer;

        public SolnotiaBekesyDataStorage(IMessenger messenger, ISolnotiaAudActionSupplier actionSupplier, IAudiometryActionDeserializer actionDeserializer, ILogger logger) :
            base(messenger, actionSupplier, logger)
        {
            // Kept for ExtractData, which needs it to turn each supplied action into an audio
            // session.
            _actionDeserializer = actionDeserializer;
        }

        protected override BekesyId CreateNewModelId()
        {
            // Each call returns a new id object; nothing is reused between models.
            return new BekesyId();
        }

        protected override BekesyTest ExtractData(ISolnotiaActionData suppliedData)
        {
            TAudioSession audSession = _actionDeserializer.Deserialize(suppliedData);
            // If deserialization yields no session, null is returned instead of an empty test.
            return audSession != null ? new BekesyParser(audSession) : null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Every entry is read-only, in line with Open and Close refusing to start or end
            // editing.
            return true;
        }

        public override bool Open(BekesyId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(BekesyId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
