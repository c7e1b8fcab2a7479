/*
 * Connects the plugin's generic configuration interface to the ETFP measurement settings object
 * fetched from the settings repository. The constructor resolves the messenger and that settings
 * object from the singleton container. Reads go to the settings object and pass pressures and
 * sweep speed through EnumConverter. Writes never assign the settings object: they are converted
 * the other way and sent through the messenger as a SetETFPMeasurementSettingsCommand carrying a
 * new TransactionId. Single writes and batch writes share ConvertToDestinationFormat, so both send
 * the same value shapes: doubles for pressures, an int for sweep speed and the direction as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.DiContainer;
using cq = BriteMex.Plugin.Immittance2.Configuration;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    /// <summary>
    /// Provides an adapter for managing settings of the ETFP measurement.
    /// </summary>
    public class ETFPMeasurementSettingsAdapter :
        Configuration.IConfigurationBase,
        IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// Fetched once in the constructor and read on every GetProperty call; the adapter never
        /// assigns its properties, because writes go out as commands instead.
        /// </summary>
        private readonly IETFPMeasurementSettings _measurementSettings;

        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<EventArgs<Dictionary<ETFPMeasurementSettingId, object>>> PropertyUpdated = delegate { };

        public ETFPMeasurementSettingsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();

            var settingsRepository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The direct cast throws InvalidCastException if the repository returns settings of
            // another type for this model id.
            _measurementSettings =
                (IETFPMeasurementSettings)settingsRepository.GetSettings(ETFPMeasurementSettingsModelId.UniqueId);
        }

        object Configuration.IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            // A type parameter cannot be cast straight to a specific enum, so the id is boxed to
            // object and then unboxed; a PID that is not ETFPMeasurementSettingId (or its
            // underlying type) throws InvalidCastException. The index argument is ignored.
            var configurationId = (ETFPMeasurementSettingId)(object)genericConfigurationId;
            return GetPropertyInLocalFormat(configurationId);
        }

        private object GetPropertyInLocalFormat(ETFPMeasurementSettingId configurationId)
        {
            // Each known id is read from the settings object. Pressures and sweep speed go through
            // the EnumConverter overload that matches their stored type, and direction is returned
            // as stored.
            switch (configurationId)
            {
                case ETFPMeasurementSettingId.SweepSpeed:
                    return EnumConverter.ConvertEtfpSweepSpeed(_measurementSettings.SweepSpeed);
                case ETFPMeasurementSettingId.SweepDirection:
                    return _measurementSettings.SweepDirection;
                case ETFPMeasurementSettingId.NegativePressure:
                    return EnumConverter.ConvertEftpNegativePressure(_measurementSettings.NegativePressure);
                case ETFPMeasurementSettingId.PositivePressure:
                    return EnumConverter.ConvertEftpPositivePressure(_measurementSettings.PositivePressure);
                // Ids without a case give null rather than throwing, so callers must accept a null
                // property value.
                default:
                    return null;
            }
        }

        void Configuration.IConfigurationBase.SetProperty<PID>(
            PID genericConfigurationId,
            object newValue,
            int index)
        {
            var configurationId = (ETFPMeasurementSettingId)(object)genericConfigurationId;
            // The conversion runs before the command is built, so a null or unrecognized value
            // throws here and nothing is sent.
            var convertedValue = ConvertToDestinationFormat(configurationId, newValue);
            // Example: setting PositivePressure to cq.EtfpPositivePressure.p200 sends a one-entry
            // dictionary that maps PositivePressure to the double 200.
            var setCommand = new SetETFPMeasurementSettingsCommand(
                new TransactionId(),
                new Dictionary<ETFPMeasurementSettingId, object>
                {
                    { configurationId, convertedValue }
                });
            _messenger.Send(setCommand);
        }

        private static object ConvertToDestinationFormat<PID>(
            PID configurationId,
            object newValue) where PID : struct
        {
            object convertedValue = null;
            // This uses the same boxing hop as GetProperty. Each case then unboxes newValue: a
            // null newValue throws NullReferenceException, and an enum value outside
            // EnumConverter's tables throws ArgumentOutOfRangeException.
            switch ((ETFPMeasurementSettingId)(object)configurationId)
            {
                case ETFPMeasurementSettingId.NegativePressure:
                    convertedValue = EnumConverter.ConvertEftpNegativePressure((cq.EtfpNegativePressure)newValue);
                    break;
                case ETFPMeasurementSettingId.PositivePressure:
                    convertedValue = EnumConverter.ConvertEftpPositivePressure((cq.EtfpPositivePressure)newValue);
                    break;
                case ETFPMeasurementSettingId.SweepSpeed:
                    convertedValue = EnumConverter.ConvertEtfpSweepSpeed((cq.EtfpSweepSpeed)newValue);
                    break;
                case ETFPMeasurementSettingId.SweepDirection:
                    // Direction passes through unconverted, and its type is not checked.
                    convertedValue = newValue;
                    break;
            }

            // An id without a case leaves null, and that null is then sent in the command as the
            // id's value.
            return convertedValue;
        }

        void Configuration.IConfigurationBase.SetPropertyList(Dictionary<object, object> genericChangedProperties)
        {
            // Each key is unboxed here; a key that is not an ETFPMeasurementSettingId fails the
            // whole batch before anything is sent.
            var etfpChanges = genericChangedProperties.CastKey<ETFPMeasurementSettingId>();

            // All values are converted before the command exists, so if one conversion throws, no
            // command is sent for any of them. An empty input still sends a command, with an empty
            // dictionary.
            var changesWithCorrectKeys = etfpChanges.Select(
                x => new KeyValuePair<ETFPMeasurementSettingId, object>(
                    x.Key,
                    ConvertToDestinationFormat(x.Key, x.Value)))
                .ToDictionary();

            var setCommand = new SetETFPMeasurementSettingsCommand(new TransactionId(), changesWithCorrectKeys);
            _messenger.Send(setCommand);
        }
    }
}
