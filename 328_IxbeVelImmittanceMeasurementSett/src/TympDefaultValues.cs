/*
 * Holds the constant defaults for the tymp settings and builds the dictionary that seeds the
 * settings event stream when the model is constructed. The screener and diagnostic entries share
 * the same sweep speed, pressure range, sweep direction and type-calculation flag, and differ only
 * in stop criterion.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;

namespace IxbeVel.Immittance.MeasurementSettings
{
    internal static class TympDefaultValues
    {
        internal const TympMeasurementStopCriteria StopCriteriumScreener = TympMeasurementStopCriteria.MaximumAllPressuresAndToneless;
        internal const TympMeasurementStopCriteria StopCriteriumDiagnostic = TympMeasurementStopCriteria.Manual;
        /// <summary>
        /// Both pressure limits go to the diagnostic and screener keys alike, so the default sweep
        /// runs from -400 up to 200, matching the TowardPositive direction.
        /// </summary>
        internal const int MinimumPressure = -400;
        internal const int MaximumPressure = 200;
        internal const int SweepSpeed = 400;
        internal const bool DisableTympTypeCalculation = false;
        private const SweepDirection SweepDirectionDefault = SweepDirection.TowardPositive;

        internal const bool UseTymp = true;
        internal const bool UseScreening = false;
        internal const bool TympTypeCalculationEnabled = true;

        private const int CurveNumber = 1;

        /// <summary>
        /// Builds a new dictionary on each call, so a caller can change it without touching later
        /// defaults. SettingsInitialized starts false, and the query model copies it into
        /// InitializedFromProvider. The query model's reset handler also hard-codes UseTymp true
        /// and UseScreening false, and those values match the ones here.
        /// </summary>
        internal static Dictionary<TympMeasurementSettingId, object> CreateDefaultSettings()
        {
            return new Dictionary<TympMeasurementSettingId, object>
            {
                { TympMeasurementSettingId.UseTymp, UseTymp },
                { TympMeasurementSettingId.UseScreening, UseScreening },
                { TympMeasurementSettingId.StopCriteriumDiagnostic, StopCriteriumDiagnostic },
                { TympMeasurementSettingId.StopCriteriumScreener, StopCriteriumScreener },
                { TympMeasurementSettingId.SweepSpeedDiagnostic, SweepSpeed },
                { TympMeasurementSettingId.SweepSpeedScreener, SweepSpeed },
                { TympMeasurementSettingId.MinimumPressureDiagnostic, MinimumPressure },
                { TympMeasurementSettingId.MinimumPressureScreener, MinimumPressure },
                { TympMeasurementSettingId.MaximumPressureDiagnostic, MaximumPressure },
                { TympMeasurementSettingId.MaximumPressureScreener, MaximumPressure },
                { TympMeasurementSettingId.SweepDirectionDiagnostic, SweepDirectionDefault },
                { TympMeasurementSettingId.SweepDirectionScreener, SweepDirectionDefault },
                { TympMeasurementSettingId.TympTypeCalculationTymp, TympTypeCalculationEnabled },
                { TympMeasurementSettingId.TympTypeCalculationDiagnostic, TympTypeCalculationEnabled },
                { TympMeasurementSettingId.SettingsInitialized, false }
            };
        }
    }
}
