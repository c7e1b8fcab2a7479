/*
 * Event tagged with the ETFP model id that carries only the settings that changed, keyed by
 * setting id and boxed as object. Each getter looks up one key and unboxes it. It returns null
 * when the key is absent, so a listener can tell an unchanged setting from a new value.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public class ETFPMeasurementSettingsUpdatedEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// When eventId is omitted it is an empty Guid, and it goes to the base unchanged.
        /// </summary>
        public ETFPMeasurementSettingsUpdatedEvent(Dictionary<ETFPMeasurementSettingId, object> newSettings, Guid eventId = default(Guid))
            : base(ETFPMeasurementSettingsModelId.UniqueId, eventId)
        {
            this.NewSettings = newSettings;
        }

        public Dictionary<ETFPMeasurementSettingId, object> NewSettings { get; private set; }

        public int? GetSweepSpeed()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ETFPMeasurementSettingId.SweepSpeed, out value);
            // Unboxing needs a boxed int; a boxed long or double under this key throws
            // InvalidCastException instead of converting.
            return !hasValue ? (int?)null : (int?)value;
        }

        public SweepDirection? GetSweepDirection()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ETFPMeasurementSettingId.SweepDirection, out value);
            return !hasValue ? (SweepDirection?)null : (SweepDirection?)value;
        }

        public double? GetNegativePressure()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ETFPMeasurementSettingId.NegativePressure, out value);
            // Pressures must be stored as boxed double; a boxed int such as 5 throws on this cast
            // rather than becoming 5.0.
            return !hasValue ? (double?)null : (double?)value;
        }

        public double? GetPositivePressure()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ETFPMeasurementSettingId.PositivePressure, out value);
            return !hasValue ? (double?)null : (double?)value;
        }
    }
}
