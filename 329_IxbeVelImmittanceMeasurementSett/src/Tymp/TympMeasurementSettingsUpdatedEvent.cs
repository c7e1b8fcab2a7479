/*
 * Event carrying tymp setting changes keyed by TympMeasurementSettingId and tagged with the tymp
 * model id and an optional event id. Two getters read the usage flags and return null when a flag
 * is not in the change set.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    /// <summary>
    ///     Raised when some updated on the tympanometry setting have occured.
    /// </summary>
    public sealed class TympMeasurementSettingsUpdatedEvent :
        EventBase<SettingsModelId>
    {
        #region Construction

        public TympMeasurementSettingsUpdatedEvent(Dictionary<TympMeasurementSettingId, object> newSettings, Guid eventId = default(Guid)) : base(TympMeasurementSettingsModelId.UniqueId, eventId)
        {
            NewSettings = newSettings;
        }

        #endregion construction

        public Dictionary<TympMeasurementSettingId, object> NewSettings { get; private set; }

        public bool? GetUseTymp()
        {
            object ret;
            // Also finds entries added as TympUsed, SettingUseTymp, IsNotReflex or
            // UserSelectedTymp; a non-bool value throws InvalidCastException.
            if (!NewSettings.TryGetValue(TympMeasurementSettingId.UseTymp, out ret))
            {
                return null;
            }
            return (bool?)ret;
        }


        public bool? GetUseScreening()
        {
            object ret;
            // This is the same key as TsUsed, IsReflex and UserSelectedReflex.
            if (!NewSettings.TryGetValue(TympMeasurementSettingId.UseScreening, out ret))
            {
                return null;
            }
            return (bool?)ret;
        }
    }
}
