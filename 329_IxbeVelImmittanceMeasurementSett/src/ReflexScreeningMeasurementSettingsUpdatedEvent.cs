/*
 * Event tagged with the reflex screening model id that carries only the screening flags that
 * changed. Each method reads one frequency or noise flag, returning null when unchanged, otherwise
 * the unboxed bool.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public sealed class ReflexScreeningMeasurementSettingsUpdatedEvent : EventBase<SettingsModelId>
    {
        public ReflexScreeningMeasurementSettingsUpdatedEvent(Dictionary<ReflexScreeningMeasurementSettingId, object> newSettings)
                  : base(ReflexScreeningMeasurementSettingsModelId.UniqueId)
        {
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexScreeningMeasurementSettingId, object> NewSettings { get; private set; }

        /// <summary>
        /// For example, a dictionary holding ScreeningUse500Hz set to false gives false, while one
        /// without that key gives null.
        /// </summary>
        public bool? Use500Hz()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexScreeningMeasurementSettingId.ScreeningUse500Hz, out value);
            return !hasValue ? (bool?) null : (bool?)value;
        }

        public bool? Use1000Hz()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexScreeningMeasurementSettingId.ScreeningUse1000Hz, out value);
            return !hasValue ? (bool?)null : (bool?)value;
        }

        public bool? Use2000Hz()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexScreeningMeasurementSettingId.ScreeningUse2000Hz, out value);
            return !hasValue ? (bool?)null : (bool?)value;
        }

        public bool? Use4000Hz()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexScreeningMeasurementSettingId.ScreeningUse4000Hz, out value);
            return !hasValue ? (bool?)null : (bool?)value;
        }

        /// <summary>
        /// Reads the ScreeningUseBBN key, which MeasEnumUtil uses for both noise signal types.
        /// </summary>
        public bool? UseNoise()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexScreeningMeasurementSettingId.ScreeningUseBBN, out value);
            return !hasValue ? (bool?)null : (bool?)value;
        }
    }
}
