using System;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.GndSiSiDataStore.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.GndSiSiDataStore
{
    /// <summary>
    /// Registered as ISiSiDataStorage and marked as a global singleton dependency, so all consumers
    /// share one instance and its loaded sessions.
    /// </summary>
    [RegisterType(typeof(ISiSiDataStorage))]
    public class SiSiDataStorage : DataStorageBase<SiSiId, DateTime, SiSiTest, ISolnotiaActionData>,
        ISiSiDataStorage, IGlobalSingletonDependency
    {
        private IAudiometryActionDeserializer _deserializer;

        public SiSiDataStorage(IMessenger messenger, ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer deserializer, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _deserializer = deserializer;
        }

        /// <summary>
        /// Returns null when the deserializer yields no session, so the base class gets no test for
        /// that action.
        /// </summary>
        protected override SiSiTest ExtractData(ISolnotiaActionData suppliedData)
        {
            BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession tmpAudSession = _deserializer.Deserialize(suppliedData);

            if (tmpAudSession != null)
            {
                return new SiSiParser(tmpAudSession);
            }

            return null;
        }

        protected override SiSiId CreateNewModelId()
        {
            return SiSiId.CreateId();
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            // The action's own timestamp is used as the measurement date, not the time it was
            // loaded.
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Always read-only: these tests are rebuilt from stored sessions and are not meant to
            // be edited here.
            return true;
        }
    }
}
