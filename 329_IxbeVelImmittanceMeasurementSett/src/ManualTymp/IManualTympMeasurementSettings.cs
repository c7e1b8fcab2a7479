/*
 * Manual tymp settings: whether to reset pressure, integer minimum and maximum pressures, and the
 * desired pressure.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    /// <summary>
    /// Actual measurement settings.
    /// </summary>
    public interface IManualTympMeasurementSettings : ISettings
    {
        bool ResetPressure { get; }
        int MinimumPressure { get; }
        int MaximumPressure { get; }
        int DesiredManualTympPressure { get; }

        /// <summary>
        /// The new modifier hides the inherited TypedClone, so callers get this type back without
        /// casting.
        /// </summary>
        new IManualTympMeasurementSettings TypedClone();
    }
}
