/*
 * Command side of the tymp settings aggregate. It owns an event stream seeded with a reset event
 * that carries the defaults, and it registers a query model that turns events into readable state.
 * A SetTympMeasurementSettingsCommand is first filtered by aggregate id. It is then wrapped with
 * the query model's current measurement type and passed to the validator. The result is pushed as
 * an update event only if any settings are left. The query model is exposed as Settings, so reads
 * reflect the events already pushed.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings
{
    [RegisterType(typeof(ISettingsModel))]
    public sealed class TympMeasurementSettingsModel :
        ISettingsModel,
        ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>>,
        ICompositionDependency,
        ICommandModel<SettingsModelId, SetTympMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly IMessenger _messenger;
        private readonly TympMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        private readonly TympMeasurementSettingsValidator _validator;
        private readonly ILogger _logger;

        public TympMeasurementSettingsModel(
            IObjectFactory<IEventStream<SettingsModelId>> streamFactory,
            IMessenger messenger,
            ILogger logger)
        {
            _logger = logger;
            logger.WriteVerbose(string.Format("Constructing OTOflex MeasurementSettingsModel (ID = {0})", TympMeasurementSettingsModelId.UniqueId));
            _validator = new TympMeasurementSettingsValidator(logger);
            _stream = streamFactory.CreateInstance();
            var settingsResetEvent = new TympMeasurementSettingsResetEvent(TympDefaultValues.CreateDefaultSettings());
            // The same reset event is passed as the only history entry and again as a separate
            // argument to Initialize.
            _stream.Initialize(
                TympMeasurementSettingsModelId.UniqueId,
                new IEvent<SettingsModelId>[] { settingsResetEvent },
                settingsResetEvent);

            _messenger = messenger;

            // Process(SetTympMeasurementSettingsCommand) reads this query model's MeasurementType
            // as the old type, so the query model must stay registered on the stream for that
            // value to follow pushed events.
            _measurementSettingsQueryModel = new TympMeasurementSettingsQueryModel(_messenger);
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
        }

        /// <summary>
        /// Generic commands for other aggregates are ignored. Any generic command addressed to this
        /// model throws, because only SetTympMeasurementSettingsCommand has a handler here.
        /// </summary>
        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            if (NotForMe(cmd))
            {
                return;
            }

            throw new InvalidOperationException("Unexpected command");
        }

        private bool NotForMe(IDomainCommand<SettingsModelId> cmd)
        {
            return cmd.AggregateId != TympMeasurementSettingsModelId.UniqueId;
        }

        public void Process(SetTympMeasurementSettingsCommand cmd)
        {
            if (NotForMe(cmd))
            {
                return;
            }

            // MeasurementType is read before any push, so the info carries the type that applied
            // before this command.
            var measurementSettingsInfo = new TympMeasurementSettingsInfo(cmd.NewSettings, _measurementSettingsQueryModel.MeasurementType);

            var resultSettings = _validator.ValidateSettings(measurementSettingsInfo);

            // An empty result pushes nothing. Otherwise the transaction id goes both to the stream
            // and into the event.
            if (resultSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new TympMeasurementSettingsUpdatedEvent(resultSettings, cmd.TransactionId.Id));
            }
        }

        public SettingsModelId ModelId
        {
            get
            {
                return TympMeasurementSettingsModelId.UniqueId;
            }
        }

        public ISettings Settings
        {
            get
            {
                return _measurementSettingsQueryModel;
            }
        }
    }
}
