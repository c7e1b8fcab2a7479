/*
 * Event tagged with the reflex screening model id. It carries the default value for each screening
 * setting id, for listeners that reset the screening settings.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public sealed class ReflexScreeningMeasurementSettingsResetEvent : 
        EventBase<SettingsModelId>
    {
        private readonly Dictionary<ReflexScreeningMeasurementSettingId, object> _defaultValues;

        public ReflexScreeningMeasurementSettingsResetEvent(Dictionary<ReflexScreeningMeasurementSettingId, object> defaultValues)
           : base(ReflexScreeningMeasurementSettingsModelId.UniqueId)
        {
            // readonly only stops reassignment of the field; the dictionary itself is the caller's
            // and stays changeable.
            _defaultValues = defaultValues;
        }

        public Dictionary<ReflexScreeningMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
