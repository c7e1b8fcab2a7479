/*
 * Event-sourced command model for reflex latency measurement settings. The constructor builds the
 * query model and a validator that reads it, seeds the stream with a reset event carrying
 * validated defaults, registers the query model with the stream and subscribes to device
 * stimulus-limit changes. A typed command addressed to this model is validated and pushed as an
 * update event; it may first gain a new maximum allowed stimulus level and a lowered manual level.
 * The stimulus-limit handler pushes the same kind of event on its own.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Latency
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;

    [RegisterType(typeof(ISettingsModel))]
    [ExcludeFromCodeCoverage]
    public class ReflexLatencyMeasurementSettingsModel : ISettingsModel, ICommandModel<SettingsModelId, SetReflexLatencyMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ILogger _log;
        private readonly ReflexLatencyMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        private readonly ReflexLatencyMeasurementSettingsValidator _validator;
        private readonly IDeviceDetails _deviceDetails;

        private readonly IMessenger _messenger;

        public ReflexLatencyMeasurementSettingsModel(
            IObjectFactory<IEventStream<SettingsModelId>> streamFactory,
            ILogger log,
            IDeviceDetailsProvider deviceDetailsProvider,
            IMessenger messenger)
        {          
            _log = log;
            _stream = streamFactory.CreateInstance();
            _deviceDetails = deviceDetailsProvider.DeviceDetails;
            _messenger = messenger;
            // Must exist before the validator, which keeps a reference to it and reads its current
            // output, signal type and stored maximum from it.
            _measurementSettingsQueryModel = new ReflexLatencyMeasurementSettingsQueryModel();
            _validator = new ReflexLatencyMeasurementSettingsValidator(
                log,
                _measurementSettingsQueryModel,
                _deviceDetails);
            var reset = new ReflexLatencyMeasurementSettingsResetEvent(_validator.CreateDefaultSettings());
            _stream.Initialize(ReflexLatencyMeasurementSettingsModelId.UniqueId, new[] { reset }, reset);
            log.WriteVerbose(string.Format("Reflex Latency MeasurementSettingsModel created (ID = {0})", ReflexLatencyMeasurementSettingsModelId.UniqueId));


            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
            // When device limits change, HandleEvent recomputes the roof from the current output
            // and signal type.
            _messenger.Register<MaxStimulusLevelsChangedEvent>(this, HandleEvent);
        }

        public SettingsModelId ModelId => ReflexLatencyMeasurementSettingsModelId.UniqueId;
        public ISettings Settings => _measurementSettingsQueryModel;

        private void HandleEvent(MaxStimulusLevelsChangedEvent ev)
        {           
            int found;            
            // Passing null makes the validator use the query model's current output and signal
            // type. A true result means the device-derived maximum differs from the stored one.
            if (_validator.UpdatedMaxAllowedStimulusLevel(null, out found))
            {
                var settings = new Dictionary<ReflexLatencyMeasurementSettingId, object>();
                settings.Add(ReflexLatencyMeasurementSettingId.MaximumAllowedStimulusLevel, found);
                // Keeps the manual level under the new roof. For example, level 110 with a new
                // maximum of 100 pushes ManualStimulusLevel 100.0 alongside the new maximum.
                if (_measurementSettingsQueryModel.ManualStimulusLevel > found)
                {
                    // Boxed as double because the query model unboxes ManualStimulusLevel as
                    // double, and a boxed int would fail there with InvalidCastException.
                    settings.Add(ReflexLatencyMeasurementSettingId.ManualStimulusLevel, (double)found);
                }

                // Not caused by a command, so a fresh transaction id is used.
                _stream.Push(
                    new TransactionId(),
                    new ReflexLatencyMeasurementSettingsUpdatedEvent(settings));
            }
        }

        /// <summary>
        /// Any other command addressed to this model throws, while commands for other models are
        /// ignored.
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
            return cmd.AggregateId != ReflexLatencyMeasurementSettingsModelId.UniqueId;
        }

        public void Process(SetReflexLatencyMeasurementSettingsCommand cmd)
        {
            if (NotForMe(cmd))
            {
                return;
            }

            var msInfo = new ReflexLatencyMeasurementSettingsInfo(cmd.NewSettings, _measurementSettingsQueryModel.StimulusIncrementLevel);
            var valSettings = _validator.ValidateSettings(msInfo);
            // Nothing is pushed when validation left no values.
            if (valSettings.Count > 0)
            {
                // See if we should update stimulus level roof setting too
                if (valSettings.ContainsKey(ReflexLatencyMeasurementSettingId.ManualSignalType) ||
                    valSettings.ContainsKey(ReflexLatencyMeasurementSettingId.ManualStimulusOutput))
                {
                    int found;
                    // The validated dictionary is passed so that a newly chosen output or signal
                    // type wins over the query model's current value.
                    if (_validator.UpdatedMaxAllowedStimulusLevel(valSettings, out found))
                    {
                        // ValidateSettings throws for a MaximumAllowedStimulusLevel key, so this
                        // key is never already present and Add cannot collide.
                        valSettings.Add(ReflexLatencyMeasurementSettingId.MaximumAllowedStimulusLevel, found);
                        object newLevel;
                        // Compares the newly validated level if the command carried one, otherwise
                        // the current level. For example, a current level of 115 and a new roof of
                        // 100 set ManualStimulusLevel to 100.0.
                        var level = valSettings.TryGetValue(ReflexLatencyMeasurementSettingId.ManualStimulusLevel, out newLevel)
                            ? (double)newLevel
                            : _measurementSettingsQueryModel.ManualStimulusLevel;
                        if (level > found)
                        {
                            valSettings[ReflexLatencyMeasurementSettingId.ManualStimulusLevel] = (double)found;
                        }
                    }
                }
              
                // Pushed under the command's transaction id.
                _stream.Push(
                    cmd.TransactionId,
                    new ReflexLatencyMeasurementSettingsUpdatedEvent(valSettings));
            }
        }
    }
}
