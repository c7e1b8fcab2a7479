#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    public enum TympMeasurementStopCriteria
    {
        NoStopCriteria,
        StopWhenYReachesZero,
        // Members of the version the callers use.
        Manual,
        MaximumAllPressuresAndToneless,
        OneResult,
        TwoOfThreeResults,
        // Members of the version the callers use (imm).
        DefaultPressureRange,
        YEqualsZero,
        StopsAtTympPeakPressure,
        StopsAtFirstReflexPeak,
        // Members of the version the callers use.
        ComplianceDropBelowThreshold,
        // Members of the version the callers use.
        AimOrTipOut,
        AutoStop,
        // Members of the version 339 (the Zodiac device) uses.
        StableSweepSweep = 13,
    }


    /// <summary>
    /// One instance each for screening and diagnostic runs; the minimum pressure should not exceed
    /// the maximum.
    /// </summary>
    public interface ITympProbeSettings
    {
        int PumpSpeed { get; }
        SweepDirection SweepDirection { get; }
        int MinimumPressure { get; }
        int MaximumPressure { get; }

        TympMeasurementStopCriteria StopCriterium { get; }

        bool TympTypeCalculationEnabled { get; }
    }
}
