/*
 * Wraps one incoming settings change, splits it into single and non-single settings, and keeps the
 * stored start level, max level and increment to fall back on. IsSingle decides the split. The
 * Get...ForValidation methods read the non-single part and return the stored value, or null, when
 * the change leaves a setting out. The split happens once in the constructor, and both dictionary
 * getters hand out copies, so what this object holds never changes after construction.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    internal sealed class ReflexThresholdMeasurementSettingsInfo
    {
        /// <summary>
        /// Between them, these two hold every entry of the incoming dictionary exactly once, split
        /// by IsSingle.
        /// </summary>
        private readonly Dictionary<ReflexThresholdMeasurementSettingId, object> _singleSettings;
        private readonly Dictionary<ReflexThresholdMeasurementSettingId, object> _nonSingleSettings;
        /// <summary>
        /// The values these settings had before this change, used when the change leaves them out.
        /// </summary>
        private readonly double _oldStimulusMaxLevel;
        private readonly double _oldStimulusStartLevel;
        private readonly DbStepSize _oldStimulusIncrementLevel;

        private ReflexThresholdMeasurementSettingsInfo(Dictionary<ReflexThresholdMeasurementSettingId, object> settings, bool[] oldScreeningUsage, double oldStimulusStartLevel, double oldStimulusMaxLevel,DbStepSize oldStimulusIncrementLevel,ReflexSignalType[] oldDecayPresentationOrder)
        {
            // The incoming dictionary is read but not kept, so later changes to it do not reach
            // this object.
            _singleSettings = settings.Where(pair => IsSingle(pair.Key)).ToDictionary(dict => dict.Key,dict => dict.Value);
            _nonSingleSettings = settings.Where(pair => !IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);
            _oldStimulusStartLevel = oldStimulusStartLevel;
            _oldStimulusMaxLevel = oldStimulusMaxLevel;
            _oldStimulusIncrementLevel = oldStimulusIncrementLevel;
        }

        internal ReflexThresholdMeasurementSettingsInfo(
            Dictionary<ReflexThresholdMeasurementSettingId, object> settings, double oldStimulusStartLevel, double oldStimulusMaxLevel,DbStepSize oldStimulusIncrementLevel)
            : this(settings, new bool[0], oldStimulusStartLevel, oldStimulusMaxLevel,oldStimulusIncrementLevel,new ReflexSignalType[0]) {}

        /// <summary>
        /// Six ids count as non-single: the tone and noise start levels, the max level, the manual
        /// stimulus level and the two include flags. Any id not listed falls to the default branch
        /// and counts as single.
        /// </summary>
        internal static bool IsSingle(ReflexThresholdMeasurementSettingId id)
        {
            switch(id)
            {
                case ReflexThresholdMeasurementSettingId.StimulusStartLevel:
                case ReflexThresholdMeasurementSettingId.StimulusStartLevelNoise:
                case ReflexThresholdMeasurementSettingId.StimulusMaxLevel:
                case ReflexThresholdMeasurementSettingId.ManualStimulusLevel:
                case ReflexThresholdMeasurementSettingId.IncludeIpsi:
                case ReflexThresholdMeasurementSettingId.IncludeContra:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Each read builds a new shallow copy, so a caller can edit the returned dictionary
        /// without changing this object.
        /// </summary>
        internal Dictionary<ReflexThresholdMeasurementSettingId, object> SingleSettings
        {
            get { return new Dictionary<ReflexThresholdMeasurementSettingId, object>(_singleSettings);}
        }

        internal Dictionary<ReflexThresholdMeasurementSettingId, object> NonSingleSettings
        {
            get { return new Dictionary<ReflexThresholdMeasurementSettingId, object>(_nonSingleSettings);}
        }

        internal DbStepSize OldStimulusIncrementLevel
        {
            get { return _oldStimulusIncrementLevel;}
        }

        /// <summary>
        /// Uses the level from this change if there is one and otherwise falls back to the stored
        /// level. The incoming value must be a boxed double, because unboxing any other type, such
        /// as int, throws InvalidCastException. For example, a change without StimulusStartLevel
        /// and a stored level of 80 returns 80.
        /// </summary>
        internal double GetStartLevelForValidation()
        {
            object startLevelObj;
            if (!NonSingleSettings.TryGetValue(ReflexThresholdMeasurementSettingId.StimulusStartLevel, out startLevelObj))
                return _oldStimulusStartLevel;
            return (double) startLevelObj;
        }

        internal double GetMaxLevelForValidation()
        {
            object maxLevelObj;
            if (!NonSingleSettings.TryGetValue(ReflexThresholdMeasurementSettingId.StimulusMaxLevel, out maxLevelObj))
                return _oldStimulusMaxLevel;
            return (double)maxLevelObj;
        }        
        
        /// <summary>
        /// Returns null when the change does not include the flag. A value that is present but null
        /// also yields null.
        /// </summary>
        internal bool? GetIncludeContraInSequenceForValidation()
        {
            object includeContraObj = null;
            if (!NonSingleSettings.TryGetValue(ReflexThresholdMeasurementSettingId.IncludeContra, out includeContraObj))
                return null;
            return (bool?)includeContraObj;
        }
        
        internal bool? GetIncludeIpsiInSequenceForValidation()
        {
            object includeIpsiObj = null;
            if (!NonSingleSettings.TryGetValue(ReflexThresholdMeasurementSettingId.IncludeIpsi, out includeIpsiObj))
                return null;
            return (bool?)includeIpsiObj;
        }

        /// <summary>
        /// True only when the change sets both flags and sets both to false. A change that turns
        /// ipsi off but leaves contra out returns false, even if contra is already off.
        /// </summary>
        internal bool IsBothIpsiAndContraBeingDisabled()
        {
            var includeIpsi = GetIncludeIpsiInSequenceForValidation();
            var includeContra = GetIncludeContraInSequenceForValidation();
            return  includeIpsi != null && includeContra != null && includeIpsi.Value == false && includeContra.Value == false;
        }
    }
}
