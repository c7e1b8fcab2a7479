namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    /// <summary>
    /// Screener and diagnostic ids mirror each other field by field, one set per
    /// ITympProbeSettings.
    /// </summary>
    public enum TympMeasurementSettingId
    {
        Unknown,

        UseTymp,
        UseScreening,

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

        InitializedCompleted,
        // Members of the version the callers use.
        None,
        OutOfRangeContinueToNextMeas,
        SettingDiagnosticMethodEndPressure,
        SettingDiagnosticMethodMinPressure,
        SettingDiagnosticMethodStopCriterium,
        SettingScreeningMethodCdTonepeakDisabled,
        SettingScreeningMethodEndPressure,
        SettingScreeningMethodMinPressure,
        SettingScreeningMethodStopCriterium,
        SettingStimulusProbeTonePressureSweepDirection,
        SettingStimulusProbeTonePressureSweepDirectionCommon,
        SettingStimulusProbeTonePressureSweepSpeed,
        SettingStimulusProbeTonePressureSweepSpeedCommon,
        SettingStimulusProbeTonePressureSweepUsage,
        SettingUseScreening,
        SettingUseTymp,
        SettingsInitialized,
        SweepSpeedDiagnostic,
        SweepSpeedScreener,
        SwitchOffTympTypeCalculation,
        TympTypeCalculationDiagnostic,
        TympTypeCalculationTymp,
        // Members of the version the callers use (imm455).
        SweepDir = SweepDirectionScreener,
        Plus = MaximumPressureScreener,
        Minus = MinimumPressureScreener,
        TympStopCriterion = StopCriteriumScreener,
        DisableTympTypeCalculation = TympTypeCalculationEnabledScreener,
        SweepDirection = SweepDirectionDiagnostic,
        MaximumPressure = MaximumPressureDiagnostic,
        MinimumPressure = MinimumPressureDiagnostic,
        TympMeasurementStopCriterium = StopCriteriumDiagnostic,
        TympTypeCalculationEnabled = TympTypeCalculationEnabledDiagnostic,
        TympUsed = UseTymp,
        TsUsed = UseScreening,
        Connected = InitializedCompleted,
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
        // from the probes' TympTypeCalculationEnabled; IsReflex/IsNotReflex come from the measurement type.
        RecordVentilation = TympTypeCalculationEnabledScreener,
        RecordVentilationDf = TympTypeCalculationEnabledDiagnostic,
        IsReflex = 36864,
        IsNotReflex = 36865,
        // Members of the version the presentation (331) uses (imm-331).
        UserSelectedReflex = 36866,
        UserSelectedTymp = 36867
    }
}
