/*
 * Supplies read-only VideoOtoscopyTest records keyed by a model id with ear side and a measurement
 * DateTime. Each supplied Solnotia action becomes a test in two steps: it is deserialized to the
 * XML VideoOtoscopy type, and VideoOtoscopyParser runs over the result. The action's time becomes
 * the measurement date. The protected overrides are the hooks DataStorageBase uses for this, and
 * editing through Open and Close is refused.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.VideoOtoscopy.ActionDeserializer.Interface;
using IxbeVel.VideoOtoscopy.PrineDex.Interface;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.VideoOtoscopy.PrineDex
{
    [RegisterType(typeof(IVideoOtoscopyDataStorage<>))]
    public class VideoOtoscopyDataStorage<TModelId> : DataStorageBase<TModelId, DateTime, VideoOtoscopyTest, ISolnotiaActionData>, IVideoOtoscopyDataStorage<TModelId> where TModelId : ModelIdWithEarSide, new() {
        private readonly IVideoOtoscopyActionDeserializer _deserializer;
        public VideoOtoscopyDataStorage(IMessenger messenger, ISolnotiaVideoOtoscopyActionSupplier<TModelId> dataSupplier, IVideoOtoscopyActionDeserializer deserializer, ILogger logger) : base(messenger, dataSupplier, logger) {
            _deserializer = deserializer;
        }

        protected override VideoOtoscopyTest ExtractData(ISolnotiaActionData suppliedData) {
            BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopy videoOtoscopy = _deserializer.Deserialize(suppliedData);
            // A null deserialization result gives a null test rather than an exception, and no
            // parser is created.
            if (videoOtoscopy != null) {
                VideoOtoscopyParser parser = new VideoOtoscopyParser(videoOtoscopy);
                return parser.ParseVideoOtoscopyTest();
            }
            return null;
        }

        protected override TModelId CreateNewModelId() {
            return new TModelId();
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData) {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData) {
            // Every record is reported read-only, which matches the refusal in Open and Close.
            return true;
        }

        // Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
