/*
 * Keys for tymp settings. The first block gives each setting its own value: two usage flags, six
 * probe settings for the screener, the same six for the diagnostic probe, then the initialization
 * marker. Later names mostly reuse those values and address the same dictionary entries.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    public enum TympMeasurementSettingId
    {
        Unknown,

        /// <summary>
        /// UseTymp is 1 and UseScreening is 2. TsUsed, IsReflex and UserSelectedReflex equal
        /// UseScreening, while TympUsed, IsNotReflex and UserSelectedTymp equal UseTymp.
        /// </summary>
        UseTymp,
        UseScreening,

        /// <summary>
        /// Screener settings run 3 to 8 in the same order as the diagnostic ones at 9 to 14, so a
        /// diagnostic id is its screener id plus 6.
        /// </summary>
        PumpSpeedScreener,
        SweepDirectionScreener,
        MinimumPressureScreener,
        MaximumPressureScreener,
        StopCriteriumScreener,
        TympTypeCalculationEnabledScreener,

        PumpSpeedDiagnostic,
        SweepDirectionDiagnostic,
        MinimumPressureDiagnostic,
        MaximumPressureDiagnostic,
        StopCriteriumDiagnostic,
        TympTypeCalculationEnabledDiagnostic,

        /// <summary>
        /// InitializedCompleted is 15; SettingsInitialized and Connected share it.
        /// </summary>
        InitializedCompleted,
        // Members of the version the callers use.
        None,
        /// <summary>
        /// OutOfRangeContinueToNextMeas is 17 and SettingStimulusProbeTonePressureSweepUsage is 18;
        /// neither has an alias.
        /// </summary>
        OutOfRangeContinueToNextMeas,
        SettingStimulusProbeTonePressureSweepUsage,
        // The validator's (328) and the query model's (328) names of the settings above.
        SettingDiagnosticMethodEndPressure = MaximumPressureDiagnostic,
        SettingDiagnosticMethodMinPressure = MinimumPressureDiagnostic,
        SettingDiagnosticMethodStopCriterium = StopCriteriumDiagnostic,
        /// <summary>
        /// Aliases add no conversion: this name and DisableTympTypeCalculation read the same stored
        /// value as TympTypeCalculationEnabledScreener.
        /// </summary>
        SettingScreeningMethodCdTonepeakDisabled = TympTypeCalculationEnabledScreener,
        SettingScreeningMethodEndPressure = MaximumPressureScreener,
        SettingScreeningMethodMinPressure = MinimumPressureScreener,
        SettingScreeningMethodStopCriterium = StopCriteriumScreener,
        /// <summary>
        /// This is the screener's 4, while the Common variant on the next line is the diagnostic
        /// 10.
        /// </summary>
        SettingStimulusProbeTonePressureSweepDirection = SweepDirectionScreener,
        SettingStimulusProbeTonePressureSweepDirectionCommon = SweepDirectionDiagnostic,
        SettingStimulusProbeTonePressureSweepSpeed = PumpSpeedScreener,
        SettingStimulusProbeTonePressureSweepSpeedCommon = PumpSpeedDiagnostic,
        SettingUseScreening = UseScreening,
        SettingUseTymp = UseTymp,
        SettingsInitialized = InitializedCompleted,
        SweepSpeedDiagnostic = PumpSpeedDiagnostic,
        SweepSpeedScreener = PumpSpeedScreener,
        SwitchOffTympTypeCalculation = TympTypeCalculationEnabledDiagnostic,
        TympTypeCalculationDiagnostic = TympTypeCalculationEnabledDiagnostic,
        TympTypeCalculationTymp = TympTypeCalculationEnabledScreener,
        // Members of the version the callers use.
        SweepDir = SweepDirectionScreener,
        /// <summary>
        /// Plus and Minus are the screener's maximum (6) and minimum (5) pressures.
        /// </summary>
        Plus = MaximumPressureScreener,
        Minus = MinimumPressureScreener,
        TympStopCriterion = StopCriteriumScreener,
        DisableTympTypeCalculation = TympTypeCalculationEnabledScreener,
        /// <summary>
        /// The unsuffixed names from here through TympTypeCalculationEnabled resolve to the
        /// diagnostic values 10 to 14, unlike SweepDir, Plus and Minus above.
        /// </summary>
        SweepDirection = SweepDirectionDiagnostic,
        MaximumPressure = MaximumPressureDiagnostic,
        MinimumPressure = MinimumPressureDiagnostic,
        TympMeasurementStopCriterium = StopCriteriumDiagnostic,
        TympTypeCalculationEnabled = TympTypeCalculationEnabledDiagnostic,
        TympUsed = UseTymp,
        TsUsed = UseScreening,
        Connected = InitializedCompleted,
        /// <summary>
        /// Sf names equal the screener values and Df names the diagnostic ones.
        /// </summary>
        SweepSpeedSf = PumpSpeedScreener,
        SweepSpeedDf = PumpSpeedDiagnostic,
        SweepDirectionSf = SweepDirectionScreener,
        SweepDirectionDf = SweepDirectionDiagnostic,
        MaximumPressureSf = MaximumPressureScreener,
        MaximumPressureDf = MaximumPressureDiagnostic,
        MinimumPressureSf = MinimumPressureScreener,
        MinimumPressureDf = MinimumPressureDiagnostic,
        StopCriteriaSf = StopCriteriumScreener,
        StopCriteriaDf = StopCriteriumDiagnostic,
        // Members of the version the callers use (imm458): the adapter reads RecordVentilation(Df)
        // from the probes' TympTypeCalculationEnabled; IsReflex/IsNotReflex (screening, tymp used) from the measurement type.
        RecordVentilation = TympTypeCalculationEnabledScreener,
        /// <summary>
        /// RecordVentilationDf is 14, and RecordVentilation on the line above is 8.
        /// </summary>
        RecordVentilationDf = TympTypeCalculationEnabledDiagnostic,
        IsReflex = UseScreening,
        IsNotReflex = UseTymp,
        // Members of the version the presentation (331) uses.
        UserSelectedReflex = UseScreening,
        UserSelectedTymp = UseTymp
    }
}
