/*
 * Event tagged with the ETFP model id. It carries a default value for each ETFP setting id, so
 * listeners can reset that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public class ETFPMeasurementSettingsResetEvent : 
        EventBase<SettingsModelId>
    {
        private Dictionary<ETFPMeasurementSettingId, object> _defaultValues;

        public ETFPMeasurementSettingsResetEvent(Dictionary<ETFPMeasurementSettingId, object> defaultValues)
            : base(ETFPMeasurementSettingsModelId.UniqueId)
        {
            // Stores the caller's dictionary reference as given, so later changes by the caller
            // show through DefaultValues.
            _defaultValues = defaultValues;
        }

        public Dictionary<ETFPMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
