/*
 * Connects a generic configuration interface to the manual tymp measurement settings. Reads come
 * from a settings object fetched from the repository once, in the constructor. Writes never touch
 * that object; they are sent through the messenger as SetManualTympMeasurementSettingsCommand
 * messages, and each command gets a new transaction id. Single and batch writes convert values
 * through the same per-id method. Minimum and maximum pressure pass through EnumConverter in both
 * directions, while reset pressure is passed on unchanged. An unknown id throws on read but is
 * sent unchanged on write.
 */
using System;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ManualTympMeasurementSettingsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private IMessenger _messenger;
        /// <summary>
        /// Holds the settings object used only for reads; it is fetched once and never replaced.
        /// </summary>
        private IManualTympMeasurementSettings _manualTympMeasurementSettings;
        
        public ManualTympMeasurementSettingsAdapter()
        {
            // Both services come from the shared container at construction, so they must be
            // registered before this singleton is first created.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var repository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The explicit cast throws InvalidCastException if the repository returns an object of
            // another type for this model id.
            _manualTympMeasurementSettings = (IManualTympMeasurementSettings)repository.GetSettings(ManualTympMeasurementSettingsModelId.UniqueId);
        }

        /// <summary>
        /// The index argument is ignored. Casting through object lets the generic PID be unboxed as
        /// ManualTympMeasurementSettingId; a value that cannot be unboxed that way throws
        /// InvalidCastException.
        /// </summary>
        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (ManualTympMeasurementSettingId)(object)genericConfigurationId;
          
            return GetPropertyInLocalFormat(configurationId);
        }

        /// <summary>
        /// Sends a command holding a single entry for the converted value.
        /// </summary>
        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ManualTympMeasurementSettingId)(object)genericConfigurationId;
            var convertedNewValue = ConvertToDestinationFormat(configurationId, newValue);
            
            var command = new SetManualTympMeasurementSettingsCommand(new TransactionId(),
                new System.Collections.Generic.Dictionary<ManualTympMeasurementSettingId, object>
                {
                    { configurationId, convertedNewValue }
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// All changed entries travel in one command under one transaction id, so they go out as a
        /// single message rather than one per setting.
        /// </summary>
        void IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            // Each key is cast to the setting id, and each value is converted according to its own
            // key before the dictionary is rebuilt.
            var changedProperties = genericChangedProperties.CastKey<ManualTympMeasurementSettingId>()
                .Select(x => new System.Collections.Generic.KeyValuePair<ManualTympMeasurementSettingId, object>(x.Key, ConvertToDestinationFormat(x.Key, x.Value))).ToDictionary();

            var command = new SetManualTympMeasurementSettingsCommand(new TransactionId(), changedProperties);
            _messenger.Send(command);
        }

        private object GetPropertyInLocalFormat(ManualTympMeasurementSettingId configurationId)
        {
            // This placeholder is always overwritten by a case below or abandoned by the throw, so
            // it is never returned.
            var value = new object();

            switch (configurationId)
            {
                case ManualTympMeasurementSettingId.ResetPressure:
                    value = _manualTympMeasurementSettings.ResetPressure;
                    break;
                
                case ManualTympMeasurementSettingId.MaximumPressure:
                    // Reads convert the stored pressure enums through EnumConverter; writes apply
                    // the same-named conversions in ConvertToDestinationFormat.
                    value = EnumConverter.ConvertMaximumPressure(_manualTympMeasurementSettings.MaximumPressure);
                    break;
                     
                case ManualTympMeasurementSettingId.MinimumPressure:
                    value = EnumConverter.ConvertMinimumPressure(_manualTympMeasurementSettings.MinimumPressure);
                    break;
                 
                default:
                    // Any id outside the three handled ones fails loudly on read instead of
                    // returning a value.
                    throw new ArgumentOutOfRangeException("Unknown ManualTympMeasurementSettingId: " + configurationId);
            }

            return value;
        }

        /// <summary>
        /// The overload of the EnumConverter call is chosen by the cast type, so newValue must be a
        /// boxed MinimumPressure or MaximumPressure for those ids, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private object ConvertToDestinationFormat(ManualTympMeasurementSettingId configurationId, object newValue)
        {
            switch (configurationId)
            {
                case ManualTympMeasurementSettingId.MinimumPressure:
                    newValue = EnumConverter.ConvertMinimumPressure((MinimumPressure) newValue);
                    break;
                    
                case ManualTympMeasurementSettingId.MaximumPressure:
                    newValue = EnumConverter.ConvertMaximumPressure((MaximumPressure) newValue);
                    break;
                
                // Reset pressure, and any id not listed, is returned exactly as passed in.
                case ManualTympMeasurementSettingId.ResetPressure:
                    break;
                    
            }

            return newValue;
        }
    }
}
