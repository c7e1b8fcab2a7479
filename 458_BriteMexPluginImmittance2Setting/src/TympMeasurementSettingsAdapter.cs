/*
 * Connects Tymp measurement settings to the generic configuration interface. IDs ending in Df read
 * the diagnostic probe settings, and the matching Sf IDs read the screening probe settings. The
 * typed public GetProperty, SetProperty and SetPropertyList do the work. The explicit interface
 * members check that the ID's runtime type is TympMeasurementSettingId, and if it is not they
 * return null or do nothing instead of throwing. Reads convert pressure and sweep speed through
 * EnumConverter. Writes convert the same kinds of value back and send a
 * SetTympMeasurementSettingsCommand through the messenger, and the local settings object is not
 * changed.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using TympSweepSpeed = IxbeVel.Immittance.Interface.Tymp.TympSweepSpeed;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class TympMeasurementSettingsAdapter : Configuration.IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// The settings object is resolved once in the constructor and shared by every read.
        /// </summary>
        private readonly ITympMeasurementSettings _tympMeasurementSettings;
        public TympMeasurementSettingsAdapter()
        {
            _messenger = DiContainer.DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainer.DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The cast requires the repository to return an ITympMeasurementSettings for this
            // model ID, otherwise it throws InvalidCastException.
            _tympMeasurementSettings = (ITympMeasurementSettings)settingsRepository
                .GetSettings(TympMeasurementSettingsModelId.UniqueId);
        }

        /// <summary>
        /// The index is accepted for the interface's shape but is not used.
        /// </summary>
        public object GetProperty(TympMeasurementSettingId configurationId, int index)
        {
            return GetPropertyInLocalFormat(configurationId);
        }


        /// <summary>
        /// IDs ending in Df read DiagnosticProbeSettings, and those ending in Sf read
        /// ScreeningProbeSettings. For example, SweepSpeedSf reads ScreeningProbeSettings.PumpSpeed
        /// and converts it through EnumConverter. Unknown IDs return null.
        /// </summary>
        private object GetPropertyInLocalFormat(TympMeasurementSettingId configurationId)
        {
            switch (configurationId)
            {
                case TympMeasurementSettingId.MaximumPressureDf:
                    return EnumConverter.ConvertMaximumPressure(_tympMeasurementSettings.DiagnosticProbeSettings.MaximumPressure);

                case TympMeasurementSettingId.MaximumPressureSf:
                    return EnumConverter.ConvertMaximumPressure(_tympMeasurementSettings.ScreeningProbeSettings.MaximumPressure);

                case TympMeasurementSettingId.MinimumPressureDf:
                    return EnumConverter.ConvertMinimumPressure(_tympMeasurementSettings.DiagnosticProbeSettings.MinimumPressure);

                case TympMeasurementSettingId.MinimumPressureSf:
                    return EnumConverter.ConvertMinimumPressure(_tympMeasurementSettings.ScreeningProbeSettings.MinimumPressure);

                case TympMeasurementSettingId.SweepSpeedDf:
                     return EnumConverter.ConvertSweepSpeed(_tympMeasurementSettings.DiagnosticProbeSettings
                        .PumpSpeed);
                    
                case TympMeasurementSettingId.SweepSpeedSf:
                    return EnumConverter.ConvertSweepSpeed(_tympMeasurementSettings.ScreeningProbeSettings
                        .PumpSpeed);
                    
                case TympMeasurementSettingId.SweepDirectionDf:
                    return _tympMeasurementSettings.DiagnosticProbeSettings.SweepDirection;

                case TympMeasurementSettingId.SweepDirectionSf:
                    return _tympMeasurementSettings.ScreeningProbeSettings.SweepDirection;

                case TympMeasurementSettingId.StopCriteriaDf:
                    return _tympMeasurementSettings.DiagnosticProbeSettings.StopCriterium;

                case TympMeasurementSettingId.StopCriteriaSf:
                    return _tympMeasurementSettings.ScreeningProbeSettings.StopCriterium;
                    
                // Both flags are computed from MeasurementType on every read. They are not stored
                // settings.
                case TympMeasurementSettingId.IsReflex:
                    return _tympMeasurementSettings.MeasurementType.IsReflex();

                case TympMeasurementSettingId.IsNotReflex:
                    return _tympMeasurementSettings.MeasurementType.IsTymp();

                // RecordVentilation, without a suffix, reads the screening probe's flag.
                // RecordVentilationDf reads the diagnostic probe's flag.
                case TympMeasurementSettingId.RecordVentilation:
                    return _tympMeasurementSettings.ScreeningProbeSettings.TympTypeCalculationEnabled;

                case TympMeasurementSettingId.RecordVentilationDf:
                    return _tympMeasurementSettings.DiagnosticProbeSettings.TympTypeCalculationEnabled;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts the value, wraps it in a single-entry command with a fresh TransactionId, and
        /// sends it.
        /// </summary>
        public void SetProperty(TympMeasurementSettingId configurationId, object newValue, int index)
        {
            var convertedValue = ConvertToDestinationFormat(configurationId, newValue);
            var transactionId = new TransactionId();
            var command = new SetTympMeasurementSettingsCommand(
                transactionId,
                new System.Collections.Generic.Dictionary<TympMeasurementSettingId, object>()
                {
                    { configurationId, convertedValue }
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// Only the sweep speed and pressure IDs are converted, and their values must be of the
        /// types cast below, or the cast throws. Every other ID returns its value unchanged. The
        /// method is static and reads no adapter state.
        /// </summary>
        private static object ConvertToDestinationFormat(TympMeasurementSettingId configurationId, object value)
        {
            switch (configurationId)
            {
                case TympMeasurementSettingId.SweepSpeedDf:
                case TympMeasurementSettingId.SweepSpeedSf:
                    value = EnumConverter.ConvertSweepSpeed((TympSweepSpeed)value);
                    break;
                case TympMeasurementSettingId.MinimumPressureSf:
                case TympMeasurementSettingId.MinimumPressureDf:
                    value = EnumConverter.ConvertMinimumPressure((Configuration.MinimumPressure)value);
                    break;
                case TympMeasurementSettingId.MaximumPressureSf:
                case TympMeasurementSettingId.MaximumPressureDf:
                    value = EnumConverter.ConvertMaximumPressure((Configuration.MaximumPressure)value);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Each entry is converted as in SetProperty, and all of them go in one command under a
        /// single TransactionId.
        /// </summary>
        public void SetPropertyList(System.Collections.Generic.IDictionary<TympMeasurementSettingId, object> genericChangedProperties)
        {
            var changedProperties = DictionaryHelper.ToDictionary(genericChangedProperties.Select(
                (x) => new System.Collections.Generic.KeyValuePair<TympMeasurementSettingId, object>(x.Key, ConvertToDestinationFormat(
                        x.Key, x.Value))));

            _messenger.Send(new SetTympMeasurementSettingsCommand(
                new TransactionId(),
                changedProperties)
            );
        }
        /// <summary>
        /// An ID of any other runtime type is silently ignored. No command is sent for it.
        /// </summary>
        void Configuration.IConfigurationBase.SetProperty<PID>(PID configurationId, object newValue, int index)
        {
            if (configurationId.GetType() == typeof(TympMeasurementSettingId))
            {
                SetProperty((TympMeasurementSettingId)(object)configurationId, newValue, index);
            }
        }
        /// <summary>
        /// Keys whose runtime type is not TympMeasurementSettingId are dropped before conversion.
        /// For example, a dictionary holding SweepSpeedDf and one ID of another type sends a
        /// command with only the SweepSpeedDf entry.
        /// </summary>
        void Configuration.IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> changedProperties)
        {
            System.Collections.Generic.IDictionary<TympMeasurementSettingId, object> convertedFormat =
                DictionaryHelper.CastKey<TympMeasurementSettingId>(DictionaryHelper.ToDictionary(changedProperties.Where(x => x.Key.GetType() == typeof(TympMeasurementSettingId))));
            this.SetPropertyList(convertedFormat);
        }

        /// <summary>
        /// An ID of another type returns null, which callers see the same way as an unknown Tymp
        /// ID.
        /// </summary>
        object Configuration.IConfigurationBase.GetProperty<PID>(PID configurationId, int index)
        {
            if (configurationId.GetType() == typeof(TympMeasurementSettingId))
            {
                return this.GetProperty((TympMeasurementSettingId)(object)configurationId, index);
            }
            return null;
        }
    }
}
