/*
 * Event tagged with the reflex latency model id that carries only the latency settings that
 * changed, boxed as object. Each getter returns null for an absent key, otherwise the unboxed
 * value. An optional event id is passed through to the base.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;

    public class ReflexLatencyMeasurementSettingsUpdatedEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// eventId defaults to an empty Guid and is handed to the base as given.
        /// </summary>
        public ReflexLatencyMeasurementSettingsUpdatedEvent(Dictionary<ReflexLatencyMeasurementSettingId, object> newSettings, Guid eventId = default(Guid))
            : base(ReflexLatencyMeasurementSettingsModelId.UniqueId, eventId)
        {
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexLatencyMeasurementSettingId, object> NewSettings { get; private set; }

        public StimulusOutput? GetManualStimulusOutput()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexLatencyMeasurementSettingId.ManualStimulusOutput, out value);
            return !hasValue ? (StimulusOutput?)null : (StimulusOutput?)value;
        }

        public double? GetManualStimulusLevel()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexLatencyMeasurementSettingId.ManualStimulusLevel, out value);
            return !hasValue ? (double?)null : (double?)value;
        }

        public ReflexSignalType? GetManualSignalType()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexLatencyMeasurementSettingId.ManualSignalType, out value);
            // Unboxes the stored object to ReflexSignalType, then converts the result to the
            // nullable return type.
            return !hasValue ? (ReflexSignalType?)null : (ReflexSignalType)value;
        }

        public int? GetMaxAllowedStimulusLevel()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexLatencyMeasurementSettingId.MaxAllowedStimulusLevel, out value);
            // Gives the unboxed int when the key is present and null otherwise, which matches the
            // other getters despite the reversed test.
            return hasValue ? (int?)value : null;
        }
    }
}
