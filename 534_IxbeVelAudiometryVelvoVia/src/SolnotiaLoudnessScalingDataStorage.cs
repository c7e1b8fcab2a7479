using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.VelvoVia.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.VelvoVia
{
    /// <summary>
    /// Storage that turns recorded device actions into loudness-scaling tests. Each test covers one
    /// ear, and every test is read-only.
    /// </summary>
    [RegisterType(typeof(ILoudnessScalingDataStorage<>))]
    public class SolnotiaLoudnessScalingDataStorage<TModelId> :
        DataStorageBase<TModelId, System.DateTime, LoudnessScalingTest, ISolnotiaActionData>,
        ILoudnessScalingDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        private ILoudnessScalingActionDeserializer _deserializer;

        public SolnotiaLoudnessScalingDataStorage(
            IMessenger messenger,
            ISolnotiaLoudnessScalingActionSupplier<TModelId> dataSupplier,
            ILoudnessScalingActionDeserializer deserializer,
            ILogger logger) : base(
                messenger,
                dataSupplier,
                logger)
        {
            _deserializer = deserializer;
        }

        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        protected override LoudnessScalingTest ExtractData(ISolnotiaActionData suppliedData)
        {

            LoudnessScalingSession loudnessScalingSession = _deserializer.Deserialize(suppliedData);
            // The deserializer can return null. No parser is built in that case, and null is
            // returned as the extracted data.
            if (loudnessScalingSession != null)
            {
                LoudnessScalingParser parser = new LoudnessScalingParser(loudnessScalingSession,
                    suppliedData.DataType == DataType.LoudnessScalingLeftData ? Ear.Left : Ear.Right);
                return parser.ParseLoudnessScalingTest();
            }
            return null;
        }

        /// <summary>
        /// The measurement date comes from the action's timestamp, not from anything inside the
        /// deserialized session.
        /// </summary>
        protected override System.DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // Every record is reported read-only whatever its content, which matches Open and
            // Close refusing to edit.
            return true;
        }

        public override bool Open(TModelId modelId)
        {
            // Open and Close always throw NotSupportedException, so callers must not try to open
            // data for editing.
            throw new System.NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new System.NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
