/*
 * Splits an incoming settings dictionary into two groups for the validator.
 * StimulusPresentationOrder needs the current order to be checked against, and every other id is
 * checked on its own value. The current order is carried alongside so the validator can resolve
 * partial order changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.General
{
    internal sealed class GeneralMeasurementSettingsInfo
    {
        private readonly ReflexSignalType[] _oldStimulusPresentationOrder;
        private readonly Dictionary<GeneralMeasurementSettingId, Object> _singleSettings;
        private readonly Dictionary<GeneralMeasurementSettingId, Object> _nonSingleSettings;

        internal GeneralMeasurementSettingsInfo(Dictionary<GeneralMeasurementSettingId, Object> settings, ReflexSignalType[] oldStimulusPresentationOrder)
        {
            _oldStimulusPresentationOrder = oldStimulusPresentationOrder;
            // Both filters apply IsSingle to the same keys, so the two dictionaries are disjoint
            // and together hold every entry of settings.
            _singleSettings = settings
                .Where(pair => IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);

            _nonSingleSettings = settings
                .Where(pair => !IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);
        }

        internal ReflexSignalType[] OldStimulusPresentationOrder
        {
            get { return _oldStimulusPresentationOrder; }
        }

        /// <summary>
        /// Returns a fresh copy on each read, so a caller adding to or removing from the result
        /// cannot change this object.
        /// </summary>
        internal Dictionary<GeneralMeasurementSettingId, Object> SingleSettings
        {
            get { return new Dictionary<GeneralMeasurementSettingId, object>(_singleSettings); }
        }

        internal Dictionary<GeneralMeasurementSettingId, Object> NonSingleSettings
        {
            get { return new Dictionary<GeneralMeasurementSettingId, object>(_nonSingleSettings); }
        }

        private static bool IsSingle(GeneralMeasurementSettingId id)
        {
            return id != GeneralMeasurementSettingId.StimulusPresentationOrder;
        }
    }
}
