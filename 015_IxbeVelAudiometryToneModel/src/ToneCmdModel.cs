/*
 * Turns tone commands into events on the aggregate's event stream. Each Process overload checks
 * that the read model is open for edit and that the command targets this aggregate's id, then
 * builds the matching event and pushes it under the command's transaction id. A command that fails
 * either check is dropped without an error and without an event.
 */
using NorsaVel.DataModel;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Commands;
using IxbeVel.Audiometry.ToneModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ToneModel
{

    public class ToneCmdModel: CommandModel<ToneId,System.DateTime,IToneReadModel,Tone>, IToneCmdModel
    {
        /// <summary>
        /// The same stream is handed to the base constructor; the Process methods also keep it here
        /// so they can push events to it directly.
        /// </summary>
        private readonly IEventStream<ToneId> _eventStream;

        public ToneCmdModel(ToneId id, IEventStream<ToneId> eventStream, ILogger logger)
            :base(id, new ToneReadModel(id),eventStream,logger)
        {
            _eventStream = eventStream;
        }

        /// <summary>
        /// Returns true only when the command's id equals the id of the default read model, which
        /// the constructor builds from this model's own id.
        /// </summary>
        private bool HandleCmd(ToneId toneId)
        {
            return DefaultReadModel.ModelId == toneId;
        }

        public void Process(StoreMeasurementCmd cmd)
        {
            if(!DefaultReadModel.IsOpenForEdit || !HandleCmd(cmd.AggregateId)) return;

            DefaultReadModel.ContainsTest(
                            cmd.Measurement.Conditions.TargetEar,
                            cmd.Measurement.Conditions.TransducerType,
                            cmd.Measurement.Conditions.LevelType,
                            cmd.Measurement.Conditions.Aid);

            // The event is stamped with this model's Id, which equals cmd.AggregateId once the
            // guard above has passed.
            var ev = new MeasurementStoredEvent(Id, cmd.Measurement);
            _eventStream.Push(cmd.TransactionId, ev);
        }

        public void Process(ChooseDeviceCmd cmd)
        {
            if(!DefaultReadModel.IsOpenForEdit || !HandleCmd(cmd.AggregateId)) return;
            var ev = new DeviceChosenEvent(Id, cmd.Device);
            _eventStream.Push(cmd.TransactionId, ev);
        }

        public void Process(SetTestReliabilityCmd cmd)
        {
            if(!DefaultReadModel.IsOpenForEdit || !HandleCmd(cmd.AggregateId)) return; 
            var ev = new TestReliabilitySetEvent(Id,cmd.TestReliability);
            _eventStream.Push(cmd.TransactionId, ev);
        }
    }
}
