/*
 * Event carrying the default values of manual tymp settings after a reset, keyed by setting id and
 * tagged with the shared manual tymp model id.
 */
#region Using Directives

using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    /// <summary>
    ///     Raised when a manual measurement setting has been reset to its default.
    /// </summary>
    public sealed class ManualTympMeasurementSettingsResetEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// Holds the caller's dictionary as passed, not a copy, and the getter returns that same
        /// instance.
        /// </summary>
        private Dictionary<ManualTympMeasurementSettingId, object> _defaultValues;

        public ManualTympMeasurementSettingsResetEvent(Dictionary<ManualTympMeasurementSettingId, object> defaultValues) : base(ManualTympMeasurementSettingsModelId.UniqueId)
        {
            _defaultValues = defaultValues;
        }

        public Dictionary<ManualTympMeasurementSettingId, object> DefaultValues
        {
            get { return _defaultValues; }
        }
    }
}
