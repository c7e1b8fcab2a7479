/*
 * Event tagged with the reflex latency model id. It carries a default value for each latency
 * setting id, for listeners that reset that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public class ReflexLatencyMeasurementSettingsResetEvent :
        EventBase<SettingsModelId>
    {
        private Dictionary<ReflexLatencyMeasurementSettingId, object> _defaultValues;

        public ReflexLatencyMeasurementSettingsResetEvent(Dictionary<ReflexLatencyMeasurementSettingId, object> defaultValues)
            : base(ReflexLatencyMeasurementSettingsModelId.UniqueId)
        {
            // Keeps the passed dictionary reference, so DefaultValues exposes that same mutable
            // dictionary to every listener.
            _defaultValues = defaultValues;
        }

        public Dictionary<ReflexLatencyMeasurementSettingId, object> DefaultValues => _defaultValues;
    }
}
