namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// Unknown comes first so a default-initialised id never names a real setting.
    /// </summary>
    public enum GeneralMeasurementSettingId
    {
        Unknown,
        Ear,
        ProbeToneFrequency,
        PressureOffset,
        StimulusPresentationOrder,
        AutoSequence,
        StartSequenceFromShoulderBox,
        // Members of the version the callers use.
        NoSetting,
        ProbeTone_Frequency,
        // Members of the version the callers use.
        SequenceOptions = AutoSequence,
        PresentationOrder = StimulusPresentationOrder,
        // Members of the version the callers use (imm458).
        StimulusSequences = StimulusPresentationOrder,
        AllowPlacementOnShoulderBox = StartSequenceFromShoulderBox,
        ReflexHoldingTime = 36864,
        // Members of the version the presentation (331) uses.
        GeneralAutoSequenceOption = AutoSequence
    }
}
