/*
 * Event carrying a dictionary of changed reflex threshold settings, keyed by
 * ReflexThresholdMeasurementSettingId and tagged with the threshold model id. Each accessor looks
 * up one key and returns null when the key is absent; a present key holding null also yields null.
 * Values are unboxed by casting, so the stored type must match exactly. For example, a double
 * under ManualStimulusLevel is returned, while a boxed int such as 85 throws InvalidCastException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    ///     Raised when some updated on the reflex threshold measurement setting have occured.
    /// </summary>
    public sealed class ReflexThresholdMeasurementSettingsUpdatedEvent :
        EventBase<SettingsModelId>
    {
        #region Construction
        public ReflexThresholdMeasurementSettingsUpdatedEvent(Dictionary<ReflexThresholdMeasurementSettingId, object> newSettings) : base(ReflexThresholdMeasurementSettingsModelId.UniqueId)
        {
            NewSettings = newSettings;
        }
        #endregion construction




        /// <summary>
        /// The constructor keeps the caller's dictionary itself, not a copy, so later additions to
        /// it show up here. There is no null check, so a null dictionary makes every accessor
        /// throw.
        /// </summary>
        public Dictionary<ReflexThresholdMeasurementSettingId, Object> NewSettings { get; private set; }


        public StimulusOutput? GetManualStimulusOutput()
        {
            object ret;
            // Aliases share the key's value, so an entry added as ThrStimulusOutput or
            // StimulusOutputMultisignal is found here too.
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ManualStimulusOutput, out ret))
            {
                return null;
            }
            return (StimulusOutput?)ret;
        }


        public double? GetManualStimulusLevel()
        {
            object ret;
            // ManualLevel, StimulusLevel and ContraStartLevel are the same key, so an entry under
            // any of them answers this getter.
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ManualStimulusLevel, out ret))
            {
                return null;
            }
            return (double?)ret;
        }


        public ReflexSignalType? GetManualSignalType()
        {
            object ret;
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ManualSignalType, out ret))
            {
                return null;
            }
            return (ReflexSignalType?)ret;
        }


        public double? GetReflexCriterion()
        {
            object ret;
            // CriterionValue and ThresholdCriterionValue are the same key as ThresholdCriterion.
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ThresholdCriterion, out ret))
            {
                return null;
            }
            return (double?)ret;
        }


        public bool HasNewIncludeInAutoSequence()
        {
            // Checks presence only, so an entry holding false, or even null, still makes this
            // return true. The ipsi or contra key under any of its aliases counts.
            return NewSettings.ContainsKey(ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequence) ||
                   NewSettings.ContainsKey(ReflexThresholdMeasurementSettingId.IncludeIpsiThresholdInAutoSequence);
        }


        public ThresholdSearch? GetThresholdSearch()
        {
            object ret;
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.ThresholdSearch, out ret))
            {
                return null;
            }
            return (ThresholdSearch?)ret;
        }


        public DbStepSize? StimulusIncrementLevel
        {
            get
            {
                object ret;
                if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.StimulusIncrementLevel, out ret))
                {
                    return null;
                }
                return (DbStepSize?)ret;
            }
        }


        public int? GetMaxAllowedStimulusLevel()
        {
            object ret;
            // Casts to int?, so the value must be stored as a boxed int; 100.0 stored as a double
            // throws.
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel, out ret))
            {
                return null;
            }

            return (int?)ret;
        }


        /// <summary>
        /// This is a method, unlike the property StimulusStartLevelNoise.
        /// HighRangeStimulusStartLevel, IpsiStartLevel, StimulusStartLevelRt and
        /// AutoStimulusLevelNarrow all resolve to this key.
        /// </summary>
        public double? StimulusStartLevel()
        {
            object ret;
            if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.StimulusStartLevel, out ret))
            {
                return null;
            }
            return (double?)ret;
        }


        public double? StimulusStartLevelNoise
        {
            get
            {
                object ret;
                // Reads the separate noise key, value 7, one above StimulusStartLevel;
                // LowRangeStimulusStartLevel and IpsiLowerStartLevel resolve here.
                if (!NewSettings.TryGetValue(ReflexThresholdMeasurementSettingId.StimulusStartLevelNoise, out ret))
                {
                    return null;
                }
                return (double?)ret;
            }
        }
    }
}
