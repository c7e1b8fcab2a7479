/*
 * Acts as the command side for manual tympanometry settings: it owns an event stream, initialised
 * with a reset event built from the defaults, and registers a query model with that stream. A
 * SetManualTympMeasurementSettingsCommand addressed to this model is staged together with the
 * query model's current pressure range and passed to the validator. Only if something survives
 * validation is an updated event pushed under the command's transaction. Readers get the query
 * model through Settings, so what they see is whatever the stream has applied to it.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.ManualTymp
{
    [RegisterType(typeof(ISettingsModel))]
    public sealed class ManualTympMeasurementSettingsModel :
        ISettingsModel,
        ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>>,
        ICompositionDependency,
        ICommandModel<SettingsModelId, SetManualTympMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ManualTympMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        private readonly ManualTympMeasurementSettingsValidator _validator;
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;

        public ManualTympMeasurementSettingsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory, IMessenger messenger, ILogger logger)
        {
            _logger = logger;
            _messenger = messenger;
            logger.WriteVerbose($"Constructing ManualTympMeasurementSettingsModel (ID = {ManualTympMeasurementSettingsModelId.UniqueId})");
            _validator = new ManualTympMeasurementSettingsValidator(logger);

            _stream = streamFactory.CreateInstance();

            // The reset event is given both as the sole entry of the initial history and as the
            // current event when the stream is initialised.
            var creationEvent = new ManualTympMeasurementSettingsResetEvent(ManualTympDefaultValues.CreateDefaultSettings());
            _stream.Initialize(ManualTympMeasurementSettingsModelId.UniqueId, new List<IEvent<SettingsModelId>> { creationEvent }, creationEvent);

            _measurementSettingsQueryModel = new ManualTympMeasurementSettingsQueryModel(_messenger);
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
        }

        /// <summary>
        /// A generic command addressed to another model is ignored; one addressed to this model
        /// throws InvalidOperationException, because only the typed overload handles commands here.
        /// </summary>
        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            //Return if the command is not addressed to this model
            if (ValidCommandId(cmd)) return;

            throw new InvalidOperationException("Unexpected command");
        }

        public void Process(SetManualTympMeasurementSettingsCommand cmd)
        {
            //Return if the command is not addressed to this model
            if (ValidCommandId(cmd)) return;
            // The old range comes from the query model before any new event is pushed, so it is
            // the range set by the last event applied to it.
            var stagedValues = new ManualTympMeasurementSettingsInfo(cmd.NewSettings, _measurementSettingsQueryModel.MinimumPressure, _measurementSettingsQueryModel.MaximumPressure);

            var validatedSettings = _validator.ValidateSettings(stagedValues);
            // An empty result means nothing passed validation, so no event is written and the
            // query model keeps its values.
            if (validatedSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new IEvent<SettingsModelId>[] { new ManualTympMeasurementSettingsUpdatedEvent(validatedSettings, cmd.TransactionId.Id) });
            }
        }

        /// <summary>
        /// Returns true when the command's AggregateId differs from ModelId; both Process methods
        /// use true as their cue to return early.
        /// </summary>
        private bool ValidCommandId(IDomainCommand<SettingsModelId> cmd)
        {
            return cmd.AggregateId != ModelId;
        }

        public SettingsModelId ModelId
        {
            get { return ManualTympMeasurementSettingsModelId.UniqueId; }
        }

        public ISettings Settings
        {
            get { return _measurementSettingsQueryModel; }
        }
    }
}
