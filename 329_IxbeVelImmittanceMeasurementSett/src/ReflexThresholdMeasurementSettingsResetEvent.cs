/*
 * Event tagged with the reflex threshold model id. It carries a default value for each threshold
 * setting id, for listeners that reset that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public class ReflexThresholdMeasurementSettingsResetEvent :
        EventBase<SettingsModelId>
    {
        private Dictionary<ReflexThresholdMeasurementSettingId, object> _defaultValues;

        public ReflexThresholdMeasurementSettingsResetEvent(Dictionary<ReflexThresholdMeasurementSettingId, object> defaultValues)
            : base(ReflexThresholdMeasurementSettingsModelId.UniqueId)
        {
            // The dictionary is stored by reference, not copied, so DefaultValues returns the
            // caller's instance.
            _defaultValues = defaultValues;
        }

        public Dictionary<ReflexThresholdMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
