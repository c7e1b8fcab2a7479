/*
 * Event tagged with the reflex decay model id that carries only the decay settings that changed,
 * as boxed objects keyed by setting id. Each reader returns null when its key is absent, otherwise
 * it unboxes the stored value. HasNewIncludeInAutoSequence only tests for keys and reads no value.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;

    public sealed class ReflexDecayMeasurementSettingsUpdatedEvent : EventBase<SettingsModelId>
    {
        public ReflexDecayMeasurementSettingsUpdatedEvent(Dictionary<ReflexDecayMeasurementSettingId, object> newSettings)
            : base(ReflexDecayMeasurementSettingsModelId.UniqueId)
        {
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexDecayMeasurementSettingId, object> NewSettings { get; private set; }

        public StimulusOutput? GetManualStimulusOutput()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexDecayMeasurementSettingId.ManualStimulusOutput, out value);
            return !hasValue ? (StimulusOutput?)null : (StimulusOutput?)value;
        }

        /// <summary>
        /// A property rather than a Get method, but it follows the same rule: null when absent,
        /// otherwise the unboxed DbStepSize.
        /// </summary>
        public DbStepSize? StimulusIncrementLevel
        {
            get
            {
                object value;
                var hasValue = NewSettings.TryGetValue(ReflexDecayMeasurementSettingId.StimulusIncrementLevel, out value);
                return !hasValue ? (DbStepSize?)null : (DbStepSize?)value;
            }
        }

        public ReflexSignalType? GetManualSignalType()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexDecayMeasurementSettingId.ManualSignalType, out value);
            // The stored object is unboxed to ReflexSignalType and then widened to the nullable
            // return type.
            return !hasValue ? (ReflexSignalType?)null : (ReflexSignalType)value;
        }

        public double? GetManualStimulusLevel()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexDecayMeasurementSettingId.ManualStimulusLevel, out value);
            return !hasValue ? (double?) null : (double?)value;
        }

        /// <summary>
        /// True when either the contra or the ipsi auto-sequence flag changed; for example, a
        /// dictionary holding only the ipsi key gives true.
        /// </summary>
        public bool HasNewIncludeInAutoSequence()
        {
            return NewSettings.ContainsKey(ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence) || NewSettings.ContainsKey(ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence);
        }

        public int? GetMaxAllowedStimulusLevel()
        {
            object value;
            var hasValue = NewSettings.TryGetValue(ReflexDecayMeasurementSettingId.MaxAllowedStimulusLevel, out value);
            // The test is written the other way round from the other getters, with the same
            // result: the unboxed int when present, otherwise null.
            return hasValue ? (int?)value : null;
        }
    }
}
