/*
 * Holds the ETFP measurement settings as an event-sourced aggregate. The constructor seeds an
 * event stream with a reset event carrying the validator's defaults, then registers a query model
 * that turns stream events into readable properties. A set command for this aggregate is
 * validated, and if any setting survives validation, one updated event is pushed under the
 * command's transaction. Settings exposes that query model, so reads reflect whatever events the
 * stream has delivered to it.
 */
namespace IxbeVel.Immittance.MeasurementSettings.ETFP
{
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    // using DeviceValues.Interface.Frequency; (no such namespace; nothing from it is used)
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;

    [RegisterType(typeof(ISettingsModel))]
    public class ETFPMeasurementSettingsModel : ISettingsModel, ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>>, ICompositionDependency,
        ICommandModel<SettingsModelId, SetETFPMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly ETFPMeasurementSettingsQueryModel _measurementSettingsQueryModel;

        private readonly ETFPMeasurementSettingsValidator _validator;

        public ETFPMeasurementSettingsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory, IMessenger messenger,
            ILogger logger)
        {
            _logger = logger;
            _logger.WriteVerbose($"Constructing OTOflex MeasurementSettingsModel (ID = {TympMeasurementSettingsModelId.UniqueId})");

            // The validator must exist before the stream is initialized, because its defaults form
            // the first event.
            _validator = new ETFPMeasurementSettingsValidator(logger);

            _stream = streamFactory.CreateInstance();
            var defaultSettings = new ETFPMeasurementSettingsResetEvent(_validator.CreateDefaultSettings());
            // The same reset event is passed both as the initial event array and as a separate
            // argument, so the stream starts from validated defaults rather than empty settings.
            _stream.Initialize(ETFPMeasurementSettingsModelId.UniqueId, new IEvent<SettingsModelId>[] { defaultSettings }, defaultSettings);

            _messenger = messenger;

            _measurementSettingsQueryModel = new ETFPMeasurementSettingsQueryModel();
            // This query model is the object returned by Settings, so it must be registered with
            // the stream for pushed events to change what readers see.
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
        }

        #region ISettingsModel implementation

		public SettingsModelId ModelId => ETFPMeasurementSettingsModelId.UniqueId;
        public ISettings Settings => _measurementSettingsQueryModel;

        #endregion

		#region ICommandModel

        /// <summary>
        /// Both Process overloads return quietly on any other aggregate id rather than rejecting
        /// the command.
        /// </summary>
        private bool NotForMe(IDomainCommand<SettingsModelId> cmd)
        {
            return (cmd.AggregateId != ETFPMeasurementSettingsModelId.UniqueId);
        }

		public void Process(SetETFPMeasurementSettingsCommand cmd)
		{
			if (NotForMe(cmd))
				return;

			// ValidateSettings returns only the ids it keeps, with null or uncastable values
			// replaced by defaults. An empty result, for example from a command holding only
			// Unknown ids, pushes no event at all.
			var settingsUpdates = _validator.ValidateSettings(cmd.NewSettings);
			if (settingsUpdates.Count > 0)
			    _stream.Push(cmd.TransactionId, new IEvent<SettingsModelId>[] { new ETFPMeasurementSettingsUpdatedEvent(settingsUpdates, cmd.TransactionId.Id) });
		}

	    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public void Process(IDomainCommand<SettingsModelId> cmd)
		{
			if (NotForMe(cmd))
				return;

			// A generic command that does target this aggregate but is not the typed set command
			// is refused here.
			throw new System.NotSupportedException();
		}
		#endregion
    }
}
