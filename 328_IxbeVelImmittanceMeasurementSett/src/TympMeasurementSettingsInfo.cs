/*
 * Splits one settings request into two parts: the UseTymp and UseScreening entries, which decide
 * the measurement type, and all other entries. It also keeps the measurement type that was in
 * effect before the request. The settings model builds one of these per command and hands it to
 * the validator. GetNewUseTymp and GetNewUseScreening read only the non-single part and return
 * null when the request left that flag out.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.MeasurementSettings
{
    internal sealed class TympMeasurementSettingsInfo
    {
        private readonly MeasurementType _oldMeasurementType;

        private readonly Dictionary<TympMeasurementSettingId, object> _singleSettings;
        private readonly Dictionary<TympMeasurementSettingId, object> _nonSingleSettings;

        /// <summary>
        /// Every key lands in exactly one of the two dictionaries. A null settings argument makes
        /// Where throw ArgumentNullException.
        /// </summary>
        internal TympMeasurementSettingsInfo(Dictionary<TympMeasurementSettingId, object> settings, MeasurementType oldMeasurementType)
        {
            _singleSettings = settings
                .Where(pair => IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);
            
            _nonSingleSettings = settings
                .Where(pair => !IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);

            _oldMeasurementType = oldMeasurementType;
        }

        internal MeasurementType OldMeasurementType
        {
            get { return _oldMeasurementType; }
        }

        internal Dictionary<TympMeasurementSettingId, object> SingleSettings
        {
            // Each read returns a new copy, so callers cannot alter the stored split, and every
            // access allocates.
            get { return new Dictionary<TympMeasurementSettingId, object>(_singleSettings); }
        }

        internal Dictionary<TympMeasurementSettingId, object> NonSingleSettings
        {
            get { return new Dictionary<TympMeasurementSettingId, object>(_nonSingleSettings); }
        }

        /// <summary>
        /// Only UseTymp and UseScreening count as non-single. Every other id, including None, is
        /// treated as single.
        /// </summary>
        private static bool IsSingle(TympMeasurementSettingId id)
        {
            switch (id)
            {
                case TympMeasurementSettingId.UseTymp:
                case TympMeasurementSettingId.UseScreening:
                    return false;
                default:
                    return true;
            }
        }

        internal bool? GetNewUseTymp()
        {
            object tmp;
            if (NonSingleSettings.TryGetValue(TympMeasurementSettingId.UseTymp, out tmp) == false)
            {
                return null;
            }

            // The stored object must be a bool or null. Any other type makes this cast throw
            // InvalidCastException.
            return (bool?)tmp;
        }

        internal bool? GetNewUseScreening()
        {
            object tmp;
            if (NonSingleSettings.TryGetValue(TympMeasurementSettingId.UseScreening, out tmp) == false)
            {
                return null;
            }

            return (bool?)tmp;
        }
    }
}
