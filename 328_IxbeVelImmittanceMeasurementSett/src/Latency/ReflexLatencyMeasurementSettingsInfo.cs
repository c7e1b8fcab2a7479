/*
 * Holds one set of latency reflex setting values, split by IsSingle into two groups, together with
 * the caller's earlier stimulus increment level. Only DesiredLevel is non-single; every other id
 * lands in the single group. Both properties return copies, so callers cannot alter the stored
 * groups. The two-argument constructor passes 0 for the earlier start and max levels.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Latency
{
    /// <summary>
    ///     MeasurementSettingsInfo
    /// </summary>
    internal sealed class ReflexLatencyMeasurementSettingsInfo
    {
        private readonly Dictionary<ReflexLatencyMeasurementSettingId, object> _singleSettings;
        private readonly Dictionary<ReflexLatencyMeasurementSettingId, object> _nonSingleSettings;
        private readonly double _oldStimulusMaxLevel;
        private readonly double _oldStimulusStartLevel;
        private readonly DbStepSize _oldStimulusIncrementLevel;

        private ReflexLatencyMeasurementSettingsInfo(
            Dictionary<ReflexLatencyMeasurementSettingId, object> settings,
            double oldStimulusStartLevel,
            double oldStimulusMaxLevel,
            DbStepSize oldStimulusIncrementLevel)
        {
            // Each key goes into exactly one of the two dictionaries, and because the source is a
            // dictionary, ToDictionary cannot meet duplicate keys. A null settings argument makes
            // Where throw ArgumentNullException.
            _singleSettings = settings.Where(pair => IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);
            _nonSingleSettings = settings.Where(pair => !IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);
            _oldStimulusStartLevel = oldStimulusStartLevel;
            _oldStimulusMaxLevel = oldStimulusMaxLevel;
            _oldStimulusIncrementLevel = oldStimulusIncrementLevel;
        }

        /// <summary>
        /// For example, settings holding DesiredLevel and ManualStimulusLevel give
        /// NonSingleSettings {DesiredLevel} and SingleSettings {ManualStimulusLevel}.
        /// </summary>
        internal ReflexLatencyMeasurementSettingsInfo(
            Dictionary<ReflexLatencyMeasurementSettingId, object> settings,
            DbStepSize oldStimulusIncrementLevel)
            : this(settings, 0, 0, oldStimulusIncrementLevel)
        { }

        internal static bool IsSingle(ReflexLatencyMeasurementSettingId id)
        {
            return id != ReflexLatencyMeasurementSettingId.DesiredLevel;
        }

        internal Dictionary<ReflexLatencyMeasurementSettingId, object> SingleSettings
        {
            // The copy is shallow: the dictionary is new, but the boxed values inside are shared
            // with the stored one.
            get { return new Dictionary<ReflexLatencyMeasurementSettingId, object>(_singleSettings); }
        }

        internal Dictionary<ReflexLatencyMeasurementSettingId, object> NonSingleSettings
        {
            get { return new Dictionary<ReflexLatencyMeasurementSettingId, object>(_nonSingleSettings); }
        }

        internal DbStepSize OldStimulusIncrementLevel
        {
            get { return _oldStimulusIncrementLevel; }
        }
    }
}
