namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public enum TympScreeningViewOptionId
    {
        /// <summary>
        /// Zero is the default for an unset or unrecognised option.
        /// </summary>
        Unknown = 0,
        ShowNormArea,
        TympCurvePresentation,
        BaselineCompensation,
        BaselineReference,
        VerticalTympScaleBaselined,
        VerticalTympScaleNotBaselined,
        AutoScale,
        PressureScale,
        Gradient,
        /// <summary>
        /// One norm area option per probe frequency: 226, 678, 800 and 1000 Hz.
        /// </summary>
        NormArea226,
        NormArea678,
        NormArea800,
        NormArea1000,
        AlwaysShowScreeningFrequency,   // Always show boundaries of normative zone for given frequency       
        UseBinauralView,                // Changes the GUI to handle "binaural" measurements
        TympMeasurementSelectionState,  // Records which measurement has been selected May be Relative to search baseline.
        /// <summary>
        /// Marks the end of initialization rather than a user-visible option.
        /// </summary>
        InitializedCompleted,
        // Members of the version the callers use.
        AlwaysShowFrequencies = AlwaysShowScreeningFrequency,
        TympScreeningVoBaselineCompensation = BaselineCompensation,
        TympScreeningVoBaselineReference = BaselineReference,
        UseAutoScale = AutoScale,
        UseDefaultPressureScale = PressureScale,
        UseTympanicWidthGradient = Gradient,
        None = Unknown,
        TympScreeningVoAlwaysShowFrequencies = AlwaysShowScreeningFrequency,
        Norm226 = NormArea226,
        Norm678 = NormArea678,
        Norm800 = NormArea800,
        Norm1000 = NormArea1000,
        // Members of the version the callers use (imm458): the adapter reads them from
        // AlwaysShowScreeningFrequencies, UseTympanicWidth and UseDefaultPressureScale.
        AffectScreeningFrequencies = AlwaysShowScreeningFrequency,
        Was70MmH2O = Gradient,
        Was200DaPa = PressureScale,
        // Members of the version the presentation (331) uses.
        TympSelectionState = TympMeasurementSelectionState,
        TympSelection = TympMeasurementSelectionState,
        // Members of the version the old immittance plug-in's tymp provider (445) uses.
        ShowNormalization = ShowNormArea,
        PerformYAxisAutoScale = AutoScale,
        XAxisScale = PressureScale,
        VerticalTympScale_Normalized = VerticalTympScaleBaselined,
        VerticalTympScale_NonNormalized = VerticalTympScaleNotBaselined,
        HasSetInitialValues = InitializedCompleted,
        NormReq1 = 37888,
        NormReq2 = 37889,
        NormReq3 = 37890,
        NormReq4 = 37891
    }
}
