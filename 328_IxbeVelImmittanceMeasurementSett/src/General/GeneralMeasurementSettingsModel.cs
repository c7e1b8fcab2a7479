/*
 * Owns the general measurement settings aggregate on an event stream. Construction creates the
 * stream, seeds it with a reset event carrying the defaults and registers a query model, which
 * Settings then exposes. A set command addressed to this aggregate is bundled with the query
 * model's current stimulus order, validated, and pushed as an updated event under the command's
 * transaction id. Commands for other aggregate ids are ignored.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.General
{
    [RegisterType(typeof(ISettingsModel))]
    public class GeneralMeasurementSettingsModel : ISettingsModel,
                                   ICommandModel<SettingsModelId, SetGeneralMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly GeneralMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        private readonly ILogger _logger;
        private readonly GeneralMeasurementSettingsValidator _validator;

        public GeneralMeasurementSettingsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory, ILogger logger)
        {
            _logger = logger;
            _validator = new GeneralMeasurementSettingsValidator(_logger);
            _stream = streamFactory.CreateInstance();

            var voEvent = new GeneralMeasurementSettingsResetEvent(GeneralDefaultValues.GetDefaultMeasurementSettings());
            // The reset event is passed both in the initial event list and as the separate third
            // argument, under the fixed unique aggregate id.
            _stream.Initialize(GeneralMeasurementSettingModelId.UniqueId, new IEvent<SettingsModelId>[] { voEvent }, voEvent);
            _measurementSettingsQueryModel = new GeneralMeasurementSettingsQueryModel();
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
        }

        //ICommandModel<SetGeneralMeasurementSettingsCommand>

        public void Process(SetGeneralMeasurementSettingsCommand cmd)
        {
            _logger.WriteVerbose(string.Concat("RoutingLog. Command: ", cmd.GetType(), ". TransactionId: ", cmd.TransactionId));

            if (NotForMe(cmd)) { return; }

            // The current order is read from the query model before validation, because a
            // one-entry order change is resolved as a swap against it.
            var msInfo = new GeneralMeasurementSettingsInfo(cmd.NewSettings, _measurementSettingsQueryModel.StimulusPresentationOrder);

            var validatedSettings = _validator.ValidateSettings(msInfo);

            var voEvent = new GeneralMeasurementSettingsUpdatedEvent(validatedSettings);

            _stream.Push(cmd.TransactionId, voEvent);
        }

        private bool NotForMe(IDomainCommand<SettingsModelId> cmd)
        {
            // Both Process overloads check this first, so commands for other aggregates return
            // silently instead of being validated or, in the generic overload, throwing.
            return cmd.AggregateId != GeneralMeasurementSettingModelId.UniqueId;
        }

        // ICommandModel

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            if (NotForMe(cmd)) { return; }

            throw new System.NotImplementedException("GeneralMeasurementSettingsModel.Process(IDomainCommand<MeasurementSettingsId> cmd)");
        }


        // ISetting

        public SettingsModelId ModelId { get { return GeneralMeasurementSettingModelId.UniqueId; } }

        public ISettings Settings { get { return _measurementSettingsQueryModel; } }
    }
}
