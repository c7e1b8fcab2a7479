/*
 * Supplies the starting manual tympanometry settings that the settings model pushes as its
 * creation event. Each call builds a new dictionary, so a caller that changes the result does not
 * alter later defaults.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;

namespace IxbeVel.Immittance.MeasurementSettings.ManualTymp
{
    internal static class ManualTympDefaultValues
    {
        /// <summary>
        /// Default pressure range of -400 to 200, entered under the MinimumPressure and
        /// MaximumPressure ids together with the reset flag.
        /// </summary>
        internal const int MinimumPressure = -400;
        internal const int MaximumPressure = 200;
        internal const bool ResetPressure = true;
        internal const int DesiredPressure = 0;

        internal static Dictionary<ManualTympMeasurementSettingId, object> CreateDefaultSettings()
        {
            var defAults = new Dictionary<ManualTympMeasurementSettingId, object>
            {
                { ManualTympMeasurementSettingId.MinimumPressure, MinimumPressure },
                { ManualTympMeasurementSettingId.MaximumPressure , MaximumPressure },
                { ManualTympMeasurementSettingId.ResetPressure , ResetPressure },
            };

            return defAults;
        }
    }
}
