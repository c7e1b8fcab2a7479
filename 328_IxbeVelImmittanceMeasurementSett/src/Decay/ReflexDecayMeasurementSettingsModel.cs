/*
 * Holds the command side of the reflex decay measurement settings. The constructor builds the
 * query model and the validator that reads from it, then seeds an event stream with a reset event
 * carrying the validator's default settings. Set-settings commands go through the validator. Any
 * accepted changes are pushed to the stream as one update event. A change of signal type or
 * output, or a MaxStimulusLevelsChangedEvent from the messenger, makes the validator recompute the
 * maximum allowed stimulus level, and the manual stimulus level is clamped down to that maximum.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.MeasurementSettings.Decay
{
	/// <summary>
	/// Registered as an ISettingsModel. It handles both the generic domain command and the reflex
	/// decay set-settings command.
	/// </summary>
	[RegisterType(typeof (ISettingsModel))]
	public class ReflexDecayMeasurementSettingsModel : ISettingsModel, ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>>, ICompositionDependency, ICommandModel<SettingsModelId, SetReflexDecayMeasurementSettingsCommand>
	{
		readonly IEventStream<SettingsModelId> _stream;
		readonly ILogger _log;
		readonly ReflexDecayMeasurementSettingsQueryModel _measurementSettingsQueryModel;
		readonly ReflexDecayMeasurementSettingsValidator _validator;
		readonly IDeviceDetails _deviceDetails;
		readonly IMessenger _messenger;

		public ReflexDecayMeasurementSettingsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory,
            IMessenger messenger,
            ILogger log,
            IDeviceDetailsProvider deviceDetailsProvider)
		{
            _log = log;
            _deviceDetails = deviceDetailsProvider.DeviceDetails;
            _messenger = messenger;

            // needed by the Validator
			_measurementSettingsQueryModel = new ReflexDecayMeasurementSettingsQueryModel(_messenger);
            // The validator reads current values from the query model, so the query model must be
            // built first.
            _validator = new ReflexDecayMeasurementSettingsValidator(_log, _measurementSettingsQueryModel, _deviceDetails);

			_stream = streamFactory.CreateInstance();
			var resetEvent = new ReflexDecayMeasurementSettingsResetEvent(_validator.CreateDefaultSettings());
			// The stream starts with a single reset event for the unique model id. The same event
			// is passed both as the event list and as a separate argument.
			_stream.Initialize(ReflexDecayMeasurementSettingsModelId.UniqueId, new IEvent<SettingsModelId>[] { resetEvent }, resetEvent);
            log.WriteVerbose(string.Format("Reflex Decay MeasurementSettingsModel created (ID = {0})", ReflexDecayMeasurementSettingsModelId.UniqueId));

            // The query model is registered only after the stream is initialized. It is the object
            // exposed through Settings and read by the validator.
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
			_messenger.Register<MaxStimulusLevelsChangedEvent>(this, HandleEvent);
		}

		/// <summary>
		/// The event's contents are not read, and null is passed where changed settings would go.
		/// For example, if the validator reports a new maximum of 90 while the manual level is 100,
		/// both MaxAllowedStimulusLevel = 90 and ManualStimulusLevel = 90.0 are pushed.
		/// </summary>
		void HandleEvent(MaxStimulusLevelsChangedEvent ev)
		{
		    int newMaxAllowedStimulusLevel;
            bool updatedLevel = _validator.UpdatedMaxAllowedStimulusLevel(null, out newMaxAllowedStimulusLevel);

		    if (updatedLevel)
		    {
                // create event and push it out...
		        var newSettings = new Dictionary<ReflexDecayMeasurementSettingId, object>();
                newSettings.Add(ReflexDecayMeasurementSettingId.MaxAllowedStimulusLevel, newMaxAllowedStimulusLevel);
                if (_measurementSettingsQueryModel.ManualStimulusLevel > newMaxAllowedStimulusLevel)
                {
                    // Stored as a double because the query model unboxes ManualStimulusLevel with
                    // a double cast, and a boxed int would throw there.
                    newSettings.Add(ReflexDecayMeasurementSettingId.ManualStimulusLevel, (double)newMaxAllowedStimulusLevel);
                }
	            // The change is not caused by a command, so a fresh TransactionId is used.
	            _stream.Push(new TransactionId(), new ReflexDecayMeasurementSettingsUpdatedEvent(newSettings));
		    }
		}

		/// <summary>
		/// Commands for other aggregates are ignored, and any generic command addressed to this
		/// model throws.
		/// </summary>
		public void Process(IDomainCommand<SettingsModelId> cmd)
		{
			if (NotForMe(cmd)) return;
			throw new InvalidOperationException("Unexpected command");
		}

		bool NotForMe(IDomainCommand<SettingsModelId> cmd)
		{
			return cmd.AggregateId != ReflexDecayMeasurementSettingsModelId.UniqueId;
		}

        public void Process(SetReflexDecayMeasurementSettingsCommand cmd)
        {
            if (NotForMe(cmd)) return;
            // The raw new settings are validated together with the current increment level and
            // decay order. If nothing survives validation, no event is pushed.
            var settingsInfo = new ReflexDecayMeasurementSettingsInfo(cmd.NewSettings, _measurementSettingsQueryModel.StimulusIncrementLevel, _measurementSettingsQueryModel.DecayOrderInAutoSequence);
            var validatedSettings = _validator.ValidateSettings(settingsInfo);
            if (validatedSettings.Count > 0)
            {
                // Only a change of signal type or stimulus output can alter the maximum allowed
                // level.
                if (validatedSettings.ContainsKey(ReflexDecayMeasurementSettingId.ManualSignalType) ||
                    validatedSettings.ContainsKey(ReflexDecayMeasurementSettingId.ManualStimulusOutput))
                {
                    int newMaxAllowedStimulusLevel;
                    bool updatedLevel = _validator.UpdatedMaxAllowedStimulusLevel(validatedSettings, out newMaxAllowedStimulusLevel);
                    if (updatedLevel)
                    {
                        // create event and push it out...
                        validatedSettings.Add(ReflexDecayMeasurementSettingId.MaxAllowedStimulusLevel, newMaxAllowedStimulusLevel);
                        // A manual level in the same command takes precedence over the stored one.
                        // For example, a command setting the level to 95 with a new maximum of 90
                        // is lowered to 90.0.
                        double manualLevel = validatedSettings.ContainsKey(ReflexDecayMeasurementSettingId.ManualStimulusLevel)
                            ? Convert.ToDouble(validatedSettings[ReflexDecayMeasurementSettingId.ManualStimulusLevel])
                            : _measurementSettingsQueryModel.ManualStimulusLevel;
                        if (manualLevel > newMaxAllowedStimulusLevel)
                        {
                            validatedSettings[ReflexDecayMeasurementSettingId.ManualStimulusLevel] = (double)newMaxAllowedStimulusLevel;
                        }
                    }
                }
                // The event carries the command's transaction id.
                _stream.Push(cmd.TransactionId, new ReflexDecayMeasurementSettingsUpdatedEvent(validatedSettings));
            }
        }

        public SettingsModelId ModelId
        {
            get { return ReflexDecayMeasurementSettingsModelId.UniqueId; }
        }

        public ISettings Settings
        {
            // Returns the live query model, not a snapshot.
            get { return _measurementSettingsQueryModel;}
        }
    }
}
