/*
 * Reads and writes reflex screening measurement settings with typed
 * ReflexScreeningMeasurementSettingId keys, without the generic IConfigurationBase casting used by
 * the decay adapters. Each per-frequency id is mapped to a signal type and looked up through
 * UseScreening or GetScreeningStartLevel on a settings object cached at construction. Writes never
 * modify that object. Instead they send SetReflexScreeningMeasurementSettingsCommand messages
 * through the messenger with values unchanged: one entry per SetProperty call, or all entries at
 * once from SetPropertyList.
 */
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.DiContainer;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public sealed class ReflexScreeningMeasurementSettingsAdapter
    {
        private readonly IMessenger _messenger;
        private readonly IReflexScreeningMeasurementSettings _reflexScreeningMeasurementSettings;

        public ReflexScreeningMeasurementSettingsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // Resolved once from the static container's settings repository, so the container must
            // be ready at construction. The direct cast throws InvalidCastException if the stored
            // object does not implement IReflexScreeningMeasurementSettings.
            _reflexScreeningMeasurementSettings = (IReflexScreeningMeasurementSettings)
                settingsRepository.GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);
        }

        /// <summary>
        /// Five per-frequency pairs cover Frequency500, Frequency1000, Frequency2000, Frequency4000
        /// and HighPassNoise; for example, StartScreeningLevel2000 asks GetScreeningStartLevel for
        /// Frequency2000.
        /// </summary>
        public object GetProperty(ReflexScreeningMeasurementSettingId configurationId, int index)
        {
            switch (configurationId)
            {
                // This is the only id that is not tied to a signal type.
                case ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations:
                    return _reflexScreeningMeasurementSettings.MaxNumberOfPresentations;
                case ReflexScreeningMeasurementSettingId.UseScreeningFor500:
                    return _reflexScreeningMeasurementSettings.UseScreening(ReflexSignalType.Frequency500);
                case ReflexScreeningMeasurementSettingId.UseScreeningFor1000:
                    return _reflexScreeningMeasurementSettings.UseScreening(ReflexSignalType.Frequency1000); 
                case ReflexScreeningMeasurementSettingId.UseScreeningFor2000:
                    return _reflexScreeningMeasurementSettings.UseScreening(ReflexSignalType.Frequency2000);
                case ReflexScreeningMeasurementSettingId.UseScreeningFor4000:
                    return _reflexScreeningMeasurementSettings.UseScreening(ReflexSignalType.Frequency4000);
                case ReflexScreeningMeasurementSettingId.UseScreeningForHighpass:
                    return _reflexScreeningMeasurementSettings.UseScreening(ReflexSignalType.HighPassNoise);
                case ReflexScreeningMeasurementSettingId.StartScreeningLevel500:
                    return _reflexScreeningMeasurementSettings.GetScreeningStartLevel(ReflexSignalType.Frequency500);
                case ReflexScreeningMeasurementSettingId.StartScreeningLevel1000:
                    return _reflexScreeningMeasurementSettings.GetScreeningStartLevel(ReflexSignalType.Frequency1000);
                case ReflexScreeningMeasurementSettingId.StartScreeningLevel2000:
                    return _reflexScreeningMeasurementSettings.GetScreeningStartLevel(ReflexSignalType.Frequency2000);
                case ReflexScreeningMeasurementSettingId.StartScreeningLevel4000:
                    return _reflexScreeningMeasurementSettings.GetScreeningStartLevel(ReflexSignalType.Frequency4000);
                case ReflexScreeningMeasurementSettingId.StartScreeningLevelHighPass:
                    return _reflexScreeningMeasurementSettings.GetScreeningStartLevel(ReflexSignalType.HighPassNoise);
                // Any id without a case, including a value outside the enum, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown ReflexMeasurementSettingId: " +
                                                                 configurationId);
            }
        }


        public void SetProperty(ReflexScreeningMeasurementSettingId configurationId, object newValue, int index)
        {
            ConvertToDestinationFormat(configurationId, newValue);

            // newValue goes into the command as received, in a one-entry dictionary with a fresh
            // TransactionId.
            var command = new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new System.Collections.Generic.Dictionary<ReflexScreeningMeasurementSettingId, object> { { configurationId, newValue } });
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value unchanged for every id.
        /// </summary>
        private static object ConvertToDestinationFormat(ReflexScreeningMeasurementSettingId configurationId, object value)
        {
            return value;
        }

        public void SetPropertyList(System.Collections.Generic.IDictionary<ReflexScreeningMeasurementSettingId, object> genericChangedProperties)
        {
            // Each pair is copied with its key and converted value into a new dictionary, which is
            // sent in one command under one TransactionId.
            var commandParameters = DictionaryHelper.ToDictionary(
                genericChangedProperties
                    .Select(x =>
                        new System.Collections.Generic.KeyValuePair<ReflexScreeningMeasurementSettingId, object>(x.Key,
                            ConvertToDestinationFormat(x.Key, x.Value))));

            _messenger.Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), commandParameters));
        }
    }
}
