/*
 * Event carrying default tymp setting values after a reset, tagged with the tymp model id; unlike
 * ManualTympMeasurementSettingsResetEvent, it is not sealed.
 */
#region Using Directives

using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    /// <summary>
    ///     Raised when a measurement setting has been reset to its default.
    /// </summary>
    public class TympMeasurementSettingsResetEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// Holds the caller's dictionary by reference, and DefaultValues returns that same
        /// instance.
        /// </summary>
        private Dictionary<TympMeasurementSettingId, object> _defaultValues;

        public TympMeasurementSettingsResetEvent(Dictionary<TympMeasurementSettingId, object> defaultValues) : base(TympMeasurementSettingsModelId.UniqueId)
        {
            _defaultValues = defaultValues;
        }

        public Dictionary<TympMeasurementSettingId, object> DefaultValues
        {
            get { return _defaultValues; }
        }
    }
}
