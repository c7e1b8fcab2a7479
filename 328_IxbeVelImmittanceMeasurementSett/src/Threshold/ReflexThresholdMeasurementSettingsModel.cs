/*
 * Keeps the reflex threshold settings as an event stream: each command is validated into an
 * updated event, and a query model built from those events answers reads. The constructor seeds
 * the stream with a reset event holding the validator's defaults, then registers the query model
 * and subscribes to changes in the maximum stimulus levels. Both the command path and the message
 * path work out the allowed maximum stimulus level again and lower the manual level to it when it
 * is higher.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    [RegisterType(typeof(ISettingsModel))]
    public class ReflexThresholdMeasurementSettingsModel : ISettingsModel, ICommandModel<SettingsModelId, SetReflexThresholdMeasurementSettingsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ILogger _log;
        private readonly ReflexThresholdMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        private readonly ReflexThresholdMeasurementSettingsValidator _validator;
        private readonly IDeviceDetails _deviceDetails;
        private readonly IMessenger _messenger;
        public ReflexThresholdMeasurementSettingsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory, ILogger log, IDeviceDetailsProvider deviceDetailsProvider, IMessenger messenger)
        {
            _log = log;
            _stream = streamFactory.CreateInstance();
            _deviceDetails = deviceDetailsProvider.DeviceDetails;
            _messenger = messenger;

            // The query model is created before the validator because the validator is given the
            // query model and the device details.
            _measurementSettingsQueryModel = new ReflexThresholdMeasurementSettingsQueryModel();
            _validator = new ReflexThresholdMeasurementSettingsValidator(log, _measurementSettingsQueryModel,_deviceDetails);
             
            // The reset event is both the only initial event and the starting event, so the stream
            // starts from the defaults before the query model is registered or the message handler
            // is attached.
            var evt = new ReflexThresholdMeasurementSettingsResetEvent(_validator.CreateDefaultSettings());
            _stream.Initialize(ReflexThresholdMeasurementSettingsModelId.UniqueId, new[] { evt }, evt); 
            log.WriteVerbose(string.Format("Reflex Threshold MeasurementSettingsModel created (ID = {0})", ReflexThresholdMeasurementSettingsModelId.UniqueId));
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
            _messenger.Register<MaxStimulusLevelsChangedEvent>(this, HandleEvent);
        }

        private void HandleEvent(MaxStimulusLevelsChangedEvent ev)
        {
            int maxAllowedStimulusLevel;
            // Passes no pending settings, and pushes nothing when the validator reports no updated
            // ceiling.
            if (_validator.UpdatedMaxAllowedStimulusLevel(null, out maxAllowedStimulusLevel))
            {
                Dictionary<ReflexThresholdMeasurementSettingId, object> dictionary = new Dictionary<ReflexThresholdMeasurementSettingId, object>
                    {
                        {ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel, maxAllowedStimulusLevel}
                    };
                // Example: a ceiling of 100 with a current level of 105 adds ManualLevel 100.0.
                // The manual level is stored as a double, while the ceiling itself is stored as an
                // int.
                if (_measurementSettingsQueryModel.GetStimulusStartLevel(true) > maxAllowedStimulusLevel)
                {
                    dictionary.Add(ReflexThresholdMeasurementSettingId.ManualLevel, (double) maxAllowedStimulusLevel);
                }
                // Uses a new transaction id because this change comes from a message rather than
                // from a command.
                _stream.Push(new TransactionId(), new[] {new ReflexThresholdMeasurementSettingsUpdatedEvent(dictionary)});
            }
        }


        /// <summary>
        /// Commands for other aggregates are ignored, and any other command type addressed to this
        /// model throws.
        /// </summary>
        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            if (NotForMe(cmd))
                return;
            throw new InvalidOperationException("Unexpected command");

        }

        private bool NotForMe(IDomainCommand<SettingsModelId> cmd)
        {
            return ((AggregateId)cmd.AggregateId) != ReflexThresholdMeasurementSettingsModelId.UniqueId;
        }

        public void Process(SetReflexThresholdMeasurementSettingsCommand cmd)
        {
            if (NotForMe(cmd))
                return;
            // The current levels and increment go into the info object so that validation can fall
            // back on them for values the command leaves out.
            var startLevel = _measurementSettingsQueryModel.GetStimulusStartLevel();
            var maxLevel = _measurementSettingsQueryModel.GetStimulusMaxLevel();
            var info = new ReflexThresholdMeasurementSettingsInfo(cmd.NewSettings, startLevel,
                maxLevel, _measurementSettingsQueryModel.StimulusIncrementLevel);
            var preparedSettings = _validator.ValidateSettings(info);
            // An empty result from validation pushes no event.
            if (preparedSettings.Count > 0)
            {
                // The ceiling is worked out again only when the command changes the signal type or
                // the stimulus output.
                if (preparedSettings.ContainsKey(ReflexThresholdMeasurementSettingId.ManualSignalType) || preparedSettings.ContainsKey(ReflexThresholdMeasurementSettingId.StimulusOutputMultisignal))
                {
                    int maxStimulus;
                    if (_validator.UpdatedMaxAllowedStimulusLevel(preparedSettings, out maxStimulus))
                    {
                        // Add throws ArgumentException if ValidateSettings has already returned
                        // MaxAllowedStimulusLevel, so the validator must leave that key out.
                        preparedSettings.Add(ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel, maxStimulus);
                        // The manual level in force after this command (its own, else the current
                        // one) is lowered to the new ceiling.
                        object newManualLevel;
                        var manualLevel = preparedSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ManualLevel, out newManualLevel)
                            ? (double) newManualLevel : _measurementSettingsQueryModel.GetStimulusStartLevel(true);
                        if (manualLevel > maxStimulus)
                        {
                            preparedSettings[ReflexThresholdMeasurementSettingId.ManualLevel] = (double) maxStimulus;
                        }
                    }
                }

                // The event carries the command's own transaction id, which ties the update to the
                // command that caused it.
                _stream.Push(cmd.TransactionId, new[] { new ReflexThresholdMeasurementSettingsUpdatedEvent(preparedSettings) });
            }
        }

        public SettingsModelId ModelId
        {
            get { return ReflexThresholdMeasurementSettingsModelId.UniqueId; }
        }

        /// <summary>
        /// Reads go to the query model, so they show the state the stream has applied.
        /// </summary>
        public ISettings Settings
        {
            get { return _measurementSettingsQueryModel; }
        }
    }
}
