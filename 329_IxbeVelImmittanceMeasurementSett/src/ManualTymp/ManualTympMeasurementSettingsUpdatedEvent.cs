/*
 * Event for manual tymp setting changes. It keeps the changed values keyed by
 * ManualTympMeasurementSettingId and tags them with the single manual tymp model id and an
 * optional event id. It exposes two typed readers that return null for keys missing from the
 * change set.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    /// <summary>
    ///     Raised when some updated on the ManualTympMeasurement setting have occured.
    /// </summary>
    public sealed class ManualTympMeasurementSettingsUpdatedEvent :
        EventBase<SettingsModelId>
    {
        #region Construction

        public ManualTympMeasurementSettingsUpdatedEvent(Dictionary<ManualTympMeasurementSettingId, object> newSettings, Guid eventId = default(Guid)) : base(ManualTympMeasurementSettingsModelId.UniqueId, eventId)
        {
            NewSettings = newSettings;
        }

        #endregion construction

        public Dictionary<ManualTympMeasurementSettingId, object> NewSettings { get; private set; }


        public bool? ManualTympResetPressure
        {
            get
            {
                object ret;
                // Only a boxed bool unboxes here. Any other stored type throws
                // InvalidCastException, and a stored null reads the same as a missing key.
                if (!NewSettings.TryGetValue(ManualTympMeasurementSettingId.ResetPressure, out ret))
                {
                    return null;
                }
                return (bool?)ret;
            }
        }



        public int? DesiredManualTympPressure
        {
            get
            {
                object ret;
                // DesiredPressure is the same key, so either name is found. The value must be a
                // boxed int: 120.0 stored as a double throws.
                if (!NewSettings.TryGetValue(ManualTympMeasurementSettingId.DesiredManualTympPressure, out ret))
                {
                    return null;
                }
                return (int?)ret;
            }
        }
    }
}
