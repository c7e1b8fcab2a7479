/*
 * Event tagged with the general model id, carrying only the general settings that changed, boxed
 * as object. Some members read a value; others only report whether a key is present.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;

    public sealed class GeneralMeasurementSettingsUpdatedEvent : EventBase<SettingsModelId>
    {
        public GeneralMeasurementSettingsUpdatedEvent(Dictionary<GeneralMeasurementSettingId, object> newSettings)
            : base(GeneralMeasurementSettingModelId.UniqueId)
        {
            this.NewSettings = newSettings;
        }

        public Dictionary<GeneralMeasurementSettingId, object> NewSettings { get; private set; }

        /// <summary>
        /// Uses the indexer, so it throws KeyNotFoundException when Ear did not change; call
        /// HasNewEar first.
        /// </summary>
        public Ear GetEar()
        {
            return (Ear)this.NewSettings[GeneralMeasurementSettingId.Ear];
        }

        public bool HasNewEar()
        {
            return this.NewSettings.ContainsKey(GeneralMeasurementSettingId.Ear);
        }

        /// <summary>
        /// Same as GetEar: it throws when ProbeToneFrequency is absent, so check HasNewProbeTone
        /// before calling.
        /// </summary>
        public int GetProbeTone()
        {
            return (int)this.NewSettings[GeneralMeasurementSettingId.ProbeToneFrequency];
        }

        public bool HasNewProbeTone()
        {
            return this.NewSettings.ContainsKey(GeneralMeasurementSettingId.ProbeToneFrequency);
        }

        /// <summary>
        /// Only reports whether AutoSequence changed; no getter exposes its value.
        /// </summary>
        public bool HasNewAutoSequence()
        {
            return this.NewSettings.ContainsKey(GeneralMeasurementSettingId.AutoSequence);
        }

        /// <summary>
        /// Yields null when PressureOffset did not change; a stored value must be a boxed double.
        /// </summary>
        public double? PressureOffset
        {
            get
            {
                object value;
                var hasValue = this.NewSettings.TryGetValue(GeneralMeasurementSettingId.PressureOffset, out value);
                return !hasValue ? (double?)null : (double?)value;
            }
        }

        /// <summary>
        /// Yields null when the key is absent, otherwise the unboxed bool.
        /// </summary>
        public bool? StartSequenceFromShoulderBox
        {
            get
            {
                object value;
                var hasValue = this.NewSettings.TryGetValue(GeneralMeasurementSettingId.StartSequenceFromShoulderBox, out value);
                return !hasValue ? (bool?)null : (bool?)value;
            }
        }
    }
}
