/*
 * Bridges the plugin's generic IConfigurationBase get and set calls to the reflex decay
 * measurement settings. The constructor resolves a messenger and the settings repository from the
 * static container and caches the decay settings object once. Reads go straight to that cached
 * object and convert signal-type values from the IxbeVel enum to the Configuration enum. Writes
 * never touch the cached object: they convert values to IxbeVel types and send a
 * SetReflexDecayMeasurementSettingsCommand with a new TransactionId. SetProperty sends one entry
 * per command, while SetPropertyList sends every changed entry in a single command.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ReflexDecayMeasurementSettingsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        /// <summary>
        /// Fetched once in the constructor, and every read in GetPropertyInLocalFormat uses this
        /// same reference.
        /// </summary>
        private readonly IReflexDecayMeasurementSettings _decayMeasurementSettings;
        private readonly IMessenger _messenger;

        public ReflexDecayMeasurementSettingsAdapter()
        {
            // Both services come from the static container, so the container must be set up before
            // this class is constructed.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The repository result is cast directly, which throws InvalidCastException if the
            // stored object does not implement IReflexDecayMeasurementSettings.
            _decayMeasurementSettings = (IReflexDecayMeasurementSettings)
                settingsRepository.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);
        }

        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            // Boxing and then unboxing requires PID to be exactly ReflexDecayMeasurementSettingId;
            // any other type throws InvalidCastException.
            var configurationId = (ReflexDecayMeasurementSettingId)(object) genericConfigurationId;

            return GetPropertyInLocalFormat(configurationId);
        }

        /// <summary>
        /// Maps each id to one property of the cached settings. Most values are returned as stored,
        /// and only the three signal-type ids are converted to plugin types.
        /// </summary>
        private object GetPropertyInLocalFormat(ReflexDecayMeasurementSettingId configurationId)
        {
            switch (configurationId)
            {
                // Returns a new Configuration.ReflexSignalType array in the same order as the
                // stored sequence.
                case ReflexDecayMeasurementSettingId.DecayOrderInAutoSequence:
                    return ConvertToLocalFormat(_decayMeasurementSettings.DecayOrderInAutoSequence);
                case ReflexDecayMeasurementSettingId.PreTime:
                    return _decayMeasurementSettings.PreTime;
                case ReflexDecayMeasurementSettingId.StimTime:
                    return _decayMeasurementSettings.StimTime;
                case ReflexDecayMeasurementSettingId.PostTime:
                    return _decayMeasurementSettings.PostTime;
                case ReflexDecayMeasurementSettingId.RepTimeDecay:
                    // RepTimeDecay is served by the PauseTime property.
                    return _decayMeasurementSettings.PauseTime;
                case ReflexDecayMeasurementSettingId.ManualStimulusIncrement:
                    return _decayMeasurementSettings.StimulusIncrementLevel;
                case ReflexDecayMeasurementSettingId.ManualStimulusOutput:
                    return _decayMeasurementSettings.ManualStimulusOutput;
                case ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence:
                    return _decayMeasurementSettings.IncludeIpsiDecayInAutoSequence;
                case ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence:
                    return _decayMeasurementSettings.IncludeContraDecayInAutoSequence;
                case ReflexDecayMeasurementSettingId.DecayLevelRoof:
                    return _decayMeasurementSettings.DecayLevelRoof;
                case ReflexDecayMeasurementSettingId.ManualStimulusLevel:
                    return _decayMeasurementSettings.ManualStimulusLevel;
                case ReflexDecayMeasurementSettingId.ReflexSignalType:
                    // The cast reaches ManualSignalType through IReflexMeasurementSettings, and it
                    // throws InvalidCastException if the settings object does not implement that
                    // interface.
                    return ConvertToLocalFormat(((IReflexMeasurementSettings)_decayMeasurementSettings).ManualSignalType);
                case ReflexDecayMeasurementSettingId.ReflexAutoStimulus:
                    // Builds an IReflexAutoStimulus from the signal types returned by
                    // GetSignalTypesRd(true).
                    return ConvertToLocalReflexAutoStimulus(
                        _decayMeasurementSettings.GetSignalTypesRd(true));
                case ReflexDecayMeasurementSettingId.PumpDuringStimulus:
                    return _decayMeasurementSettings.PumpDuringStimulus;
                // Unknown shares the default branch, so reading it throws just as any unmapped id
                // does.
                case ReflexDecayMeasurementSettingId.Unknown:
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown ReflexDecayMeasurementSettingId: " +
                                                                 configurationId);
            }
        }

        /// <summary>
        /// Converts element by element, so an empty array gives an empty array. Any element other
        /// than Frequency500 or Frequency1000 makes the whole call throw.
        /// </summary>
        private Configuration.ReflexSignalType[] ConvertToLocalFormat(IxbeVel.Immittance.Interface.ReflexSignalType[] decayOrderInAutoSequence)
        {
            return decayOrderInAutoSequence.Select(x => ConvertToLocalFormat(x)).ToArray();
        }

        /// <summary>
        /// Only the two pure-tone types can be read. Every other IxbeVel value throws
        /// InvalidOperationException, whereas the write-side converter accepts ten values.
        /// </summary>
        private Configuration.ReflexSignalType ConvertToLocalFormat(IxbeVel.Immittance.Interface.ReflexSignalType destinationReflexType)
        {
            switch (destinationReflexType)
            {
                case IxbeVel.Immittance.Interface.ReflexSignalType.Frequency500:
                    return Configuration.ReflexSignalType.Frequency500;
                case IxbeVel.Immittance.Interface.ReflexSignalType.Frequency1000:
                    return Configuration.ReflexSignalType.Frequency1000;
                default:
                    throw new System.InvalidOperationException("Unexpected value");
            }
        }

        /// <summary>
        /// Only membership matters, so duplicates and order make no difference; for example,
        /// [Frequency1000] gives include1000 true and include500 false.
        /// </summary>
        private IReflexAutoStimulus ConvertToLocalReflexAutoStimulus(IxbeVel.Immittance.Interface.ReflexSignalType[] reflexSignalType)
        {
            var include500 = reflexSignalType.Contains(IxbeVel.Immittance.Interface.ReflexSignalType.Frequency500);
            var include1000 = reflexSignalType.Contains(IxbeVel.Immittance.Interface.ReflexSignalType.Frequency1000);
            // The 1000 flag goes in the first constructor argument and the 500 flag in the fourth,
            // and the other five arguments are always false.
            return new ReflexAutoStimulusHelper(include1000, false, false, include500, false, false, false);
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ReflexDecayMeasurementSettingId) (object) genericConfigurationId;
            // The value is converted before the command is built, so the receiver gets IxbeVel
            // types rather than plugin types.
            object destinationStimulus = ConvertToDestinationFormat(configurationId, newValue);

            // Each call sends its own command holding a single entry under a fresh TransactionId.
            var command = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), new System.Collections.Generic.Dictionary<ReflexDecayMeasurementSettingId, object> {{ configurationId, destinationStimulus}});
            _messenger.Send(command);

        }

        /// <summary>
        /// Only three ids need conversion, and all others pass through unchanged. A wrong runtime
        /// type for one of those three throws InvalidCastException.
        /// </summary>
        private object ConvertToDestinationFormat(ReflexDecayMeasurementSettingId configurationId, object newValue)
        {
            switch (configurationId)
            {
                case ReflexDecayMeasurementSettingId.ReflexAutoStimulus:
                    return ConvertToDestinationReflexDecayAutoStimulus((IReflexAutoStimulus) newValue);
                case ReflexDecayMeasurementSettingId.DecayOrderInAutoSequence:
                    // A DecayOrderInAutoSequence write carries one position at a time, as an int
                    // key paired with a signal type.
                    return ConvertToDestinationFormat((System.Collections.Generic.KeyValuePair<int, Configuration.ReflexSignalType>)newValue);
                case ReflexDecayMeasurementSettingId.ReflexSignalType:
                    return ConvertToDestinationFormat((Configuration.ReflexSignalType)newValue);
                default:
                    return newValue;
            }
        }

        /// <summary>
        /// Wraps the single pair in an ObjectDictionary; for example, (2, Frequency1000) becomes
        /// {2: IxbeVel Frequency1000}.
        /// </summary>
        private ObjectDictionary ConvertToDestinationFormat(System.Collections.Generic.KeyValuePair<int, Configuration.ReflexSignalType> newValue)
        {
            return new ObjectDictionary
            {
                {newValue.Key, ConvertToDestinationFormat(newValue.Value)}
            };
        }

        /// <summary>
        /// Maps ten plugin values one to one by name, and any other value throws
        /// InvalidOperationException.
        /// </summary>
        private IxbeVel.Immittance.Interface.ReflexSignalType ConvertToDestinationFormat(Configuration.ReflexSignalType value)
        {
            switch (value)
            {
                case Configuration.ReflexSignalType.Frequency500:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Frequency500;
                case Configuration.ReflexSignalType.Frequency1000:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Frequency1000;
                case Configuration.ReflexSignalType.Frequency2000:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Frequency2000;
                case Configuration.ReflexSignalType.Frequency4000:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Frequency4000;
                case Configuration.ReflexSignalType.SweptTone500To1500:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.SweptTone500To1500;
                case Configuration.ReflexSignalType.SweptTone1250To2500:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.SweptTone1250To2500;
                case Configuration.ReflexSignalType.HighPassNoise:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.HighPassNoise;
                case Configuration.ReflexSignalType.NarrowBandNoise:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.NarrowBandNoise;
                case Configuration.ReflexSignalType.Broadband:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Broadband;
                case Configuration.ReflexSignalType.Patterned:
                    return IxbeVel.Immittance.Interface.ReflexSignalType.Patterned;
                default:
                    throw new System.InvalidOperationException("unexpected value");
            }
        }

        /// <summary>
        /// Copies only the AutoStimulus500Hz and AutoStimulus1000Hz flags, so no other member of
        /// the incoming value is carried over.
        /// </summary>
        private ReflexDecayAutoStimulus ConvertToDestinationReflexDecayAutoStimulus(IReflexAutoStimulus newValue)
        {
            return new ReflexDecayAutoStimulus
            {
                AutoStimulus500Hz = newValue.AutoStimulus500Hz,
                AutoStimulus1000Hz = newValue.AutoStimulus1000Hz,
            };
        }

        void IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            // CastKey turns the object keys into ReflexDecayMeasurementSettingId, and each value
            // is converted as in SetProperty, so the whole batch becomes one typed dictionary.
            var destinationProperties = DictionaryHelper.ToDictionary(
                DictionaryHelper.CastKey<ReflexDecayMeasurementSettingId>(genericChangedProperties)
                    .Select(x =>
                        new System.Collections.Generic.KeyValuePair<ReflexDecayMeasurementSettingId, object>(x.Key,
                            ConvertToDestinationFormat(x.Key, x.Value))));

            // All changes go out in one command under one TransactionId.
            _messenger.Send(new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), destinationProperties));
        }
    }
}
