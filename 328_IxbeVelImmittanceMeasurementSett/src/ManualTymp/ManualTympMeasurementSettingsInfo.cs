/*
 * Splits an incoming set of manual tympanometry settings into two groups by id and keeps the
 * pressure range that was in force before the change, so the validator can weigh new values
 * against the old range. Only DesiredManualTympPressure counts as non-single; every other id, None
 * included, lands in the single group.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;

namespace IxbeVel.Immittance.MeasurementSettings.ManualTymp
{
    internal sealed class ManualTympMeasurementSettingsInfo
    {
        private readonly Dictionary<ManualTympMeasurementSettingId, object> _singleSettings;
        private readonly Dictionary<ManualTympMeasurementSettingId, object> _nonSingleSettings;

        /// <summary>
        /// Minimum pressure read from the query model when the command arrived, not the value
        /// carried in the incoming settings.
        /// </summary>
        internal int OldMinimumPressure { get; private set; }

        internal int OldMaximumPressure { get; private set; }

        /// <summary>
        /// Each read returns a new copy, so changes made by a caller never reach the stored group.
        /// </summary>
        internal Dictionary<ManualTympMeasurementSettingId, object> SingleSettings
        {
            get { return new Dictionary<ManualTympMeasurementSettingId, object>(_singleSettings); }
        }

        internal Dictionary<ManualTympMeasurementSettingId, object> NonSingleSettings
        {
            get { return new Dictionary<ManualTympMeasurementSettingId, object>(_nonSingleSettings); }
        }

        internal ManualTympMeasurementSettingsInfo(Dictionary<ManualTympMeasurementSettingId, object> settings, int oldMinimumPressure, int oldMaximumPressure)
        {
            // The two filters are exact complements, so every input key lands in exactly one of
            // the dictionaries; a null settings argument throws here.
            _singleSettings = settings
                .Where(pair => IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);

            _nonSingleSettings = settings
                .Where(pair => !IsSingle(pair.Key))
                .ToDictionary(dict => dict.Key, dict => dict.Value);

            OldMinimumPressure = oldMinimumPressure;
            OldMaximumPressure = oldMaximumPressure;
        }

        private static bool IsSingle(ManualTympMeasurementSettingId id)
        {
            var single = true;
            
            switch (id)
            {
                case ManualTympMeasurementSettingId.DesiredManualTympPressure:
                    single = false;
                    break;
            }

            return single;
        }
    }
}
