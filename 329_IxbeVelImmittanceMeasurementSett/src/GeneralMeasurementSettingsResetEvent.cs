/*
 * Event tagged with the general settings model id. It carries the default value for each general
 * setting id, for listeners that reset that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public sealed class GeneralMeasurementSettingsResetEvent : 
        EventBase<SettingsModelId>
    {
        private readonly Dictionary<GeneralMeasurementSettingId, object> _defaultValues;

        public GeneralMeasurementSettingsResetEvent(Dictionary<GeneralMeasurementSettingId, object> defaultValues)
            : base(GeneralMeasurementSettingModelId.UniqueId)
        {
            // The dictionary reference is kept as passed, and readonly only stops the field from
            // being reassigned.
            _defaultValues = defaultValues;
        }

        public Dictionary<GeneralMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
