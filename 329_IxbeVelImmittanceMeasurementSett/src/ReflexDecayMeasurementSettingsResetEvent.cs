/*
 * Event tagged with the reflex decay model id. It carries the default value for each decay setting
 * id, for listeners that reset that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public class ReflexDecayMeasurementSettingsResetEvent :
        EventBase<SettingsModelId>
    {
        private Dictionary<ReflexDecayMeasurementSettingId, object> _defaultValues;

        public ReflexDecayMeasurementSettingsResetEvent(Dictionary<ReflexDecayMeasurementSettingId, object> defaultValues)
            : base(ReflexDecayMeasurementSettingsModelId.UniqueId)
        {
            // Keeps the caller's dictionary reference, so the caller should not change it after
            // raising the event.
            _defaultValues = defaultValues;
        }

        public Dictionary<ReflexDecayMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
