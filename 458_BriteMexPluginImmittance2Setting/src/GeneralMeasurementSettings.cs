/*
 * Connects the general measurement settings to the generic configuration interface and reacts to
 * their update events. Reads take values from a settings object fetched once from the repository
 * and convert them to local types: probe tone as an enum, stimulus order as a local enum array,
 * auto-sequence flags as a helper object. Writes convert local values back to their destination
 * form and send a SetGeneralMeasurementSettingsCommand through the messenger. When an update event
 * reports a new ear, the kernel is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProbeToneFrequency = BriteMex.Plugin.Immittance2.Configuration.ProbeToneFrequency;
using ReflexSignalType = BriteMex.Plugin.Immittance2.Configuration.ReflexSignalType;
using BriteMex.Plugin.Immittance2.Configuration;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class GeneralMeasurementSettingsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        private readonly IGeneralMeasurementSettings _measurementSettings;

        public GeneralMeasurementSettingsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            // Subscribing in the constructor means ear changes reach the kernel as soon as the
            // singleton exists, whether or not any setting was read or written.
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);


            var settingsRepo = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            _measurementSettings =
                (IGeneralMeasurementSettings)
                settingsRepo.GetSettings((SettingsModelId) GeneralMeasurementSettingModelId.UniqueId);
        }

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // Update events without a new ear are ignored; only an ear change triggers the kernel
            // notification.
            if (ev.HasNewEar())
            {
                Imm2KernelAccess.Instance.EarStateChanged();
            }
        }

        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            // Unboxing through object throws InvalidCastException unless PID is exactly
            // GeneralMeasurementSettingId.
            var configuraionId = (GeneralMeasurementSettingId) (object) genericConfigurationId;
            return GetPropertyInLocalFormat(configuraionId);
        }


        private object GetPropertyInLocalFormat(GeneralMeasurementSettingId configurationId)
        {
            switch (configurationId)
            {
                case GeneralMeasurementSettingId.ReflexHoldingTime:
                    // The reflex holding time is not exposed through this adapter and always reads
                    // as null.
                    return null;
                case GeneralMeasurementSettingId.ProbeToneFrequency:
                    return ConvertToEnum(_measurementSettings.ProbeToneFrequency);
                case GeneralMeasurementSettingId.PressureOffset:
                    return EnumUtil.ConvertToPressureOffset(_measurementSettings.PressureOffset);
                case GeneralMeasurementSettingId.StimulusSequences:
                    // The array is cloned and then mapped element by element, so the result keeps
                    // the presentation order in local enum values.
                    return ConvertToLocalFormat((IxbeVel.Immittance.Interface.ReflexSignalType[])_measurementSettings.StimulusPresentationOrder.Clone());
                case GeneralMeasurementSettingId.AutoSequence:
                    // Packs the three include flags into a snapshot taken at read time; later
                    // changes to the settings are not reflected in it.
                    return
                        new GeneralAutoSequenceHelper(_measurementSettings.IncludeTympInAutoSequence,
                            _measurementSettings.IncludeThresholdInAutoSequence,
                            _measurementSettings.IncludeDecayInAutoSequence);
                case GeneralMeasurementSettingId.AllowPlacementOnShoulderBox:
                    return _measurementSettings.StartSequenceFromShoulderBox;
                default:
                    // Any id without a case here, including values added to the enum later, fails
                    // loudly rather than returning a default.
                    throw new ArgumentOutOfRangeException("Unknown GeneralMeasurementSettingId: " + configurationId);
            }
        }

        private static ReflexSignalType[] ConvertToLocalFormat(IxbeVel.Immittance.Interface.ReflexSignalType[] reflexSignalTypeOrder)
        {
            return reflexSignalTypeOrder.Select(x => EnumConverter.ConvertReflexSignalTypeToLocal(x)) .ToArray();
        }

        /// <summary>
        /// Converts the values in place and returns the same dictionary instance, so the caller's
        /// dictionary is modified. ToList takes a snapshot first, because assigning to the
        /// dictionary while enumerating it directly would throw. Every value must be a local
        /// ReflexSignalType or the cast fails.
        /// </summary>
        private static ObjectDictionary ConvertReflexSignalTypeToDestinationFormat(
            ObjectDictionary reflexSignalTypeOrder)
        {
            foreach (var source in reflexSignalTypeOrder.ToList())
            {
                reflexSignalTypeOrder[source.Key] =
                    EnumConverter.ConvertReflexSignalTypeToDestination((ReflexSignalType) source.Value);
            }
            return reflexSignalTypeOrder;
        }

        /// <summary>
        /// Maps a frequency in hertz to the enum; unrecognised numbers fall back to 226 Hz, for
        /// example 500 becomes Hz226.
        /// </summary>
        public static ProbeToneFrequency ConvertToEnum(int probeToneFrequency)
        {
            switch (probeToneFrequency)
            {
                case 226:
                    return ProbeToneFrequency.Hz226;
                case 678:
                    return ProbeToneFrequency.Hz678;
                case 800:
                    return ProbeToneFrequency.Hz800;
                case 1000:
                    return ProbeToneFrequency.Hz1000;
                default:
                    return ProbeToneFrequency.Hz226;
            }
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            {
                GeneralMeasurementSettingId configurationId = (GeneralMeasurementSettingId) (object) genericConfigurationId;
                {
                    // The reading side returns the stimulus order as an array, but a write expects
                    // an ObjectDictionary of local signal types.
                    object convertedValue = ConvertToDestinationFormat(configurationId, newValue);
                    {
                        var command = new SetGeneralMeasurementSettingsCommand(new TransactionId(),
                                                                               new Dictionary<GeneralMeasurementSettingId,
                                                                                   object>() {{configurationId, convertedValue}});
                        // Logs the command type and transaction id before sending, so each
                        // single-setting write can be traced.
                        OdsTrace.Instance.WriteVerbose("RoutingLog. " + "Command: " + command.GetType() +
                        ". TransactionId: " + command.TransactionId.Id);
                        _messenger.Send(command);
                    }
                }
            }
        }

        /// <summary>
        /// Only the probe tone and stimulus sequences need conversion; every other id, such as the
        /// pressure offset or the shoulder box flag, is passed through unchanged.
        /// </summary>
        private static object ConvertToDestinationFormat(GeneralMeasurementSettingId id, object value)
        {
            switch (id)
            {
                case GeneralMeasurementSettingId.ProbeToneFrequency:
                    return ConvertToInt((ProbeToneFrequency) value);
                case GeneralMeasurementSettingId.StimulusSequences:
                    return ConvertReflexSignalTypeToDestinationFormat((ObjectDictionary)value);
                default:
                    return value;
            }
        }

        /// <summary>
        /// The inverse of ConvertToEnum; any enum value without a case maps to 226, matching the
        /// fallback used on the reading side.
        /// </summary>
        public static int ConvertToInt(ProbeToneFrequency probeToneFrequency)
        {
            switch (probeToneFrequency)
            {
                case ProbeToneFrequency.Hz226:
                    return 226;
                case ProbeToneFrequency.Hz678:
                    return 678;
                case ProbeToneFrequency.Hz800:
                    return 800;
                case ProbeToneFrequency.Hz1000:
                    return 1000;
                default:
                    return 226;
            }
        }

        void IConfigurationBase.SetPropertyList(Dictionary<object, object> genericChangedProperties)
        {
            // Converts every entry with the same rules as SetProperty and sends them all in one
            // command under a single TransactionId, without the trace log.
            var changedProperties = genericChangedProperties.CastKey<GeneralMeasurementSettingId>().
                Select(x =>
                                      new KeyValuePair<GeneralMeasurementSettingId, object>(x.Key,
                                                                                            ConvertToDestinationFormat(
                                                                                                x.Key, x.Value))).
                ToDictionary();
            _messenger.Send(new SetGeneralMeasurementSettingsCommand(new TransactionId(), changedProperties));
        }
    }

    /// <summary>
    /// An immutable holder that exposes the auto-sequence flags through IGeneralAutoSequence. The
    /// internal properties are set only in the constructor, and the explicit interface members just
    /// forward to them.
    /// </summary>
    class GeneralAutoSequenceHelper : IGeneralAutoSequence
    {
        public GeneralAutoSequenceHelper(bool includeTymp, bool includeThreshold, bool includeDecay)
        {
            IncludeTymp = includeTymp;
            IncludeThreshold = includeThreshold;
            IncludeDecay = includeDecay;
        }

        internal bool IncludeTymp
        {
            get; private set;
        }

        internal bool IncludeThreshold
        {
            get; private set;
        }

        internal bool IncludeDecay
        {
            get; private set;
        }

        bool IGeneralAutoSequence.IncludeTymp
        {
            get
            {
                return IncludeTymp;
            }
        }

        bool IGeneralAutoSequence.IncludeThreshold
        {
            get
            {
                return IncludeThreshold;
            }
        }

        bool IGeneralAutoSequence.IncludeDecay
        {
            get
            {
                return IncludeDecay;
            }
        }
    }
}
