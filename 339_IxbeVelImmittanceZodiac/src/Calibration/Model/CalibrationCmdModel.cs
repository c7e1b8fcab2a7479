/*
 * Turns calibration commands into matching domain events and appends them to an event stream. Each
 * Process overload handles one command type. It copies the command's aggregate id and payload
 * fields into the corresponding event, then pushes that event on the stream under the command's
 * transaction id. Nothing here changes state or validates a command. The read model given to the
 * base class is built in the constructor from the same calibration id and logger.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.DataModel;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Calibration.Model
{
    /// <summary>
    /// Command model for one calibration aggregate. Each ICommandModel interface listed here is
    /// backed by one Process overload below, so supporting a new command type means adding both the
    /// interface and its overload.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess",
        Justification = "More readable this way.")]
    public class CalibrationCmdModel :
        CommandModel<CalibrationId, string, ICalibrationReadModel, ICalibrationData>,
        ICalibrationCmdModel,
        ICommandModel<CalibrationId, CalibrationProbeToneLevelsCmd>,
        ICommandModel<CalibrationId, CalibrationDataCmd<ContraPhoneCalibration>>,
        ICommandModel<CalibrationId, CalibrationMicrophoneCorrectionCmd>,
        ICommandModel<CalibrationId, CalibrationDataCmd<CalibrationSettings>>,
        ICommandModel<CalibrationId, CalibrationReflexLevelsHLCmd>,
        ICommandModel<CalibrationId, CalibrationAdmittanceDataCmd>,
        ICommandModel<CalibrationId, CalibrationPressureCmd>,
        ICommandModel<CalibrationId, CalibrationProbeStatusCmd>,
        ICommandModel<CalibrationId, CalibrationDataCmd<PersistedCalibrationData>>,
        ICommandModel<CalibrationId, CalibrationDataCmd<HardwareInfo>>
    {
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;

        /// <summary>
        /// The same stream instance the base constructor receives; every Process overload pushes to
        /// it directly.
        /// </summary>
        private readonly IEventStream<CalibrationId> _stream;

        /// <summary>
        /// Every command model gets a fresh CalibrationReadModel keyed by the same calibration id.
        /// </summary>
        public CalibrationCmdModel(CalibrationId calibrationId, IEventStream<CalibrationId> eventStream,
            IMessenger messenger, ILogger logger)
            : base(calibrationId, new CalibrationReadModel(calibrationId, logger), eventStream, logger)
        {
            _messenger = messenger;
            _logger = logger;

            _stream = eventStream;
        }

        public void Process(CalibrationProbeToneLevelsCmd cmd)
        {
            // The event carries cmd.AggregateId, not the id this model was constructed with, so
            // the command decides which aggregate the event belongs to.
            var @event = new CalibrationProbeToneLevelsUpdatedEvent(cmd.AggregateId, cmd.Levels, cmd.IsQuickCheck);
            // Pushing with cmd.TransactionId ties the event to the transaction that issued the
            // command. This push is the only effect of the call, and every overload ends the same
            // way.
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationDataCmd<ContraPhoneCalibration> cmd)
        {
            // The generic Field is forwarded unchanged. The event's type argument matches the
            // command's, so each payload type produces its own event type.
            var @event = new CalibrationDataUpdatedEvent<ContraPhoneCalibration>(cmd.AggregateId, cmd.Field);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationMicrophoneCorrectionCmd cmd)
        {
            var @event = new CalibrationMicrophoneCorrectionUpdatedEvent(
                cmd.AggregateId, cmd.IsInsert, cmd.Correction, cmd.InUse);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationDataCmd<CalibrationSettings> cmd)
        {
            var @event = new CalibrationDataUpdatedEvent<CalibrationSettings>(cmd.AggregateId, cmd.Field);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationReflexLevelsHLCmd cmd)
        {
            var @event = new CalibrationReflexLevelsHLEvent(cmd.AggregateId, cmd.HL, cmd.IsQuickCheck, cmd.Contra);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationAdmittanceDataCmd cmd)
        {
            var @event = new CalibrationAdmittanceDataUpdatedEvent(
                cmd.AggregateId, cmd.Data, cmd.Deviations_226Hz, cmd.IsQuickCheck);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationPressureCmd cmd)
        {
            var @event = new CalibrationPressureUpdatedEvent(cmd.AggregateId, cmd.Sensor, cmd.Value);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationProbeStatusCmd cmd)
        {
            var @event = new CalibrationProbeStatusUpdatedEvent(
                cmd.AggregateId, cmd.Status, cmd.IsQuickCheck, cmd.StatusField);
            _stream.Push(cmd.TransactionId, @event);
        }

        public void Process(CalibrationDataCmd<PersistedCalibrationData> cmd)
        {
            var @event = new CalibrationDataUpdatedEvent<PersistedCalibrationData>(cmd.AggregateId, cmd.Field);
            _stream.Push(cmd.TransactionId, @event);
        }

        /// <summary>
        /// As in the other CalibrationDataCmd overloads, only Field is read from the command apart
        /// from the aggregate and transaction ids.
        /// </summary>
        public void Process(CalibrationDataCmd<HardwareInfo> cmd)
        {
            var @event = new CalibrationDataUpdatedEvent<HardwareInfo>(cmd.AggregateId, cmd.Field);
            _stream.Push(cmd.TransactionId, @event);
        }
    }
}
