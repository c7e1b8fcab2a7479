/*
 * Connects the plug-in's generic configuration interface to the reflex threshold measurement
 * settings held in the settings repository. Reads go through a switch on the setting ID straight
 * to the settings object, which is fetched once in the constructor. Writes never assign that
 * object: each value is converted and wrapped in a SetReflexThresholdMeasurementSettingsCommand,
 * which is sent through the messenger. Only the signal type is translated, in both directions;
 * every other value passes through as it is.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ReflexSignalType = IxbeVel.Immittance.Interface.ReflexSignalType;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ReflexThresholdMeasurementSettingsAdapter : Configuration.IConfigurationBase, IGlobalSingletonDependency
    {
        /// <summary>
        /// Carries every write out of this adapter. No setter here assigns settings properties
        /// directly.
        /// </summary>
        private IMessenger _messenger;

        /// <summary>
        /// The settings instance is fetched once in the constructor, and every GetProperty call
        /// reads from it.
        /// </summary>
        private IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;
        public ReflexThresholdMeasurementSettingsAdapter()
        {
            // Both services come from the shared container when the adapter is built, not on each
            // call.
            _messenger = DiContainer.DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainer.DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The cast requires the repository to return an IReflexThresholdMeasurementSettings
            // for this model ID; any other object throws InvalidCastException here.
            _reflexThresholdMeasurementSettings = (IReflexThresholdMeasurementSettings)settingsRepository
                .GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId);
        }

        /// <summary>
        /// The double cast through object lets a generic PID be unboxed to the enum, and an
        /// incompatible PID throws InvalidCastException. The index argument is not used.
        /// </summary>
        object Configuration.IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (ReflexThresholdMeasurementSettingId)(object)genericConfigurationId;
            return GetPropertyInLocalFormat(configurationId);
        }

        /// <summary>
        /// Returns values in the plug-in's format. Most come back exactly as the settings object
        /// holds them, and only SignalTypeValue is converted. An ID with no case throws instead of
        /// returning null, which differs from the view options adapter below.
        /// </summary>
        private object GetPropertyInLocalFormat(ReflexThresholdMeasurementSettingId configurationId)
        {
            switch (configurationId)
            {
                case ReflexThresholdMeasurementSettingId.PreTime:
                    return _reflexThresholdMeasurementSettings.PreTime;
                case ReflexThresholdMeasurementSettingId.StimTime:
                    return _reflexThresholdMeasurementSettings.StimTime;
                case ReflexThresholdMeasurementSettingId.PostTime:
                    return _reflexThresholdMeasurementSettings.PostTime;
                case ReflexThresholdMeasurementSettingId.PauseTime:
                    return _reflexThresholdMeasurementSettings.PauseTime;
                case ReflexThresholdMeasurementSettingId.StimulusIncrementLevel:
                    return _reflexThresholdMeasurementSettings.StimulusIncrementLevel;
                case ReflexThresholdMeasurementSettingId.ManualStimulusOutput:
                    return _reflexThresholdMeasurementSettings.ManualStimulusOutput;
                case ReflexThresholdMeasurementSettingId.IncludeIpsiThresholdInAutoSequenceValue:
                    return _reflexThresholdMeasurementSettings.IncludeIpsiThresholdInAutoSequence;
                case ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequenceValue:
                    return _reflexThresholdMeasurementSettings.IncludeContraThresholdInAutoSequence;
                case ReflexThresholdMeasurementSettingId.ReflexThresholdAutoStimulusValue:
                    return _reflexThresholdMeasurementSettings.ReflexThresholdAutoStimulus;
                case ReflexThresholdMeasurementSettingId.ThresholdVerification:
                    return _reflexThresholdMeasurementSettings.ThresholdVerification;

                case ReflexThresholdMeasurementSettingId.ThresholdCriterionValue:
                    return _reflexThresholdMeasurementSettings.ThresholdCriterion;
                case ReflexThresholdMeasurementSettingId.ThresholdSearchValue:
                    return _reflexThresholdMeasurementSettings.ThresholdSearch;
                case ReflexThresholdMeasurementSettingId.IpsiStartLevel:
                    // The first flag selects the manual level (true) or the automatic one (false).
                    // The second flag selects the noise start level, the lower one.
                    return _reflexThresholdMeasurementSettings.GetStimulusStartLevel(false,false);
                // Automatic level, as for IpsiStartLevel, but the second flag asks for the lower
                // noise start level.
                case ReflexThresholdMeasurementSettingId.IpsiLowerStartLevel:
                    return _reflexThresholdMeasurementSettings.GetStimulusStartLevel(false,true);
                case ReflexThresholdMeasurementSettingId.IpsiMaxLevel:
                    return _reflexThresholdMeasurementSettings.GetStimulusMaxLevel(false);
                // The first flag is true here, which the comment above describes as selecting the
                // manual level.
                case ReflexThresholdMeasurementSettingId.ContraStartLevel:
                    return _reflexThresholdMeasurementSettings.GetStimulusStartLevel(true, false);
                // Single() requires exactly one signal type in the list returned for false. An
                // empty list or one with several entries throws InvalidOperationException.
                case ReflexThresholdMeasurementSettingId.SignalTypeValue:
                    return EnumConverter.ConvertReflexSignalTypeToLocal(_reflexThresholdMeasurementSettings
                        .GetSignalTypesRt(false).Single());
                case ReflexThresholdMeasurementSettingId.TheContraStimulus:
                    return _reflexThresholdMeasurementSettings.TheContraStimulus;
                // Any ID not handled above ends up here. This includes any new member added to the
                // enum without a matching case.
                default:
                    throw new ArgumentOutOfRangeException("Unknown ReflexThresholdMeasurementSettingId: " + configurationId);
            }
        }

        /// <summary>
        /// Builds a command with one entry and a fresh TransactionId, then sends it. The local
        /// settings object is not changed here, so any update happens wherever the command is
        /// handled.
        /// </summary>
        void Configuration.IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ReflexThresholdMeasurementSettingId)(object)genericConfigurationId;
            var convertedValue = ConvertToDestinationFormat(configurationId, newValue);
            var transactionId = new TransactionId();
            var command = new SetReflexThresholdMeasurementSettingsCommand(
                transactionId,
                new System.Collections.Generic.Dictionary<ReflexThresholdMeasurementSettingId, object>()
                {
                    {configurationId, convertedValue}
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// Only SignalTypeValue is translated, and for it newValue must be a
        /// Configuration.ReflexSignalType or the unboxing cast throws. Every other value, including
        /// null, is returned unchanged.
        /// </summary>
        private object ConvertToDestinationFormat(ReflexThresholdMeasurementSettingId configurationId, object newValue)
        {
            if (configurationId == ReflexThresholdMeasurementSettingId.SignalTypeValue)
            {
                return ConvertToDestinationFormat((Configuration.ReflexSignalType)newValue);
            }
            else
            {
                return newValue;
            }
        }
        /// <summary>
        /// The batch form of SetProperty. Each key is cast to the enum and each value goes through
        /// the same conversion, and all changes travel in one command under a single TransactionId.
        /// </summary>
        void Configuration.IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            var changedProperties = DictionaryHelper.ToDictionary(DictionaryHelper.CastKey<ReflexThresholdMeasurementSettingId>(genericChangedProperties).Select(
                (x) => new System.Collections.Generic.KeyValuePair<ReflexThresholdMeasurementSettingId, object>(x.Key, ConvertToDestinationFormat(
                        x.Key, x.Value))));

            _messenger.Send(new SetReflexThresholdMeasurementSettingsCommand(
                new TransactionId(),
                changedProperties)
            );
        }

        /// <summary>
        /// Maps the plugin's signal type to the module's. Most names differ only in spelling, but
        /// Stapes maps to Acoustic and LowReflex maps to Omega; the tones, noises and device codes
        /// convert as EnumConverter converts them.
        /// </summary>
        private ReflexSignalType ConvertToDestinationFormat(Configuration.ReflexSignalType value)
        {
            switch (value)
            {
                case Configuration.ReflexSignalType.Stapes:
                    return ReflexSignalType.Acoustic;
                case Configuration.ReflexSignalType.OlivoCochlear:
                    return ReflexSignalType.OlivoCochlear;
                case Configuration.ReflexSignalType.Vibration:
                    return ReflexSignalType.Vibration;
                case Configuration.ReflexSignalType.Middle_Latency:
                    return ReflexSignalType.MiddleLatency;
                case Configuration.ReflexSignalType.Inherent:
                    return ReflexSignalType.Inherent;
                case Configuration.ReflexSignalType.Long_Latency:
                    return ReflexSignalType.LongLatency;
                case Configuration.ReflexSignalType.LowReflex:
                    return ReflexSignalType.Omega;

                // Values not listed above go to EnumConverter. For example, Stapes never reaches
                // this line, because it was already mapped to Acoustic.
                default:
                    return EnumConverter.ConvertReflexSignalTypeToDestination(value);
            }

        }
    }
}
