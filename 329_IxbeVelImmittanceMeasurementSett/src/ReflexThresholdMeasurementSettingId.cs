namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// Ids key boxed values in threshold events; the cast types in the event getters fix which type
    /// each id must carry.
    /// </summary>
    public enum ReflexThresholdMeasurementSettingId
    {
        Unknown,
        PreTime,
        StimTime,
        PostTime,
        PauseTime,
        ManualSignalType,
        StimulusStartLevel,
        StimulusStartLevelNoise,
        StimulusMaxLevel,
        ManualStimulusOutput,
        StimulusIncrementLevel,
        ManualStimulusLevel,
        ThresholdCriterion,
        IncludeIpsiThresholdInAutoSequence,
        IncludeContraThresholdInAutoSequence,
        ThresholdVerification,
        ReflexThresholdAutoStimulus,
        ContraStimulus,
        ThresholdSearch,
        MaxAllowedStimulusLevel,
        InitializedCompleted,
        // Members of the version the callers use.
        ContraStimulusType,
        CriterionValue,
        DevicedBump,
        HighRangeStimulusStartLevel,
        IncludeContra,
        IncludeContraHearingLossInSequencer,
        IncludeIpsi,
        IncludeIpsiHearingLossInSequencer,
        IncludePulsedBilateralInSequencer,
        InitializedFromProvider,
        LowRangeStimulusStartLevel,
        ManualLevel,
        None,
        NotSet,
        ReflexThresholdStimulus,
        StimulusOutputMultisignal,
        // Members of the version the callers use (imm2).
        ThrStimulusOutput,
        // Members of the version the callers use (imm455).
        ReflexAutoStimulus = ReflexThresholdAutoStimulus,
        StimulusLevel = ManualStimulusLevel,
        ContraThresholdInAutoSequenceInitialized = ThrStimulusOutput + 1,
        IncludeContraThresholdInAutoSequenceValue = IncludeContraThresholdInAutoSequence,
        IncludeIpsiThresholdInAutoSequenceValue = IncludeIpsiThresholdInAutoSequence,
        ReflexThresholdAutoStimulusValue = ReflexThresholdAutoStimulus,
        SignalTypeValue = ManualSignalType,
        ThresholdCriterionValue = ContraThresholdInAutoSequenceInitialized + 1,
        ThresholdSearchValue = ThresholdSearch,
        TheContraStimulus = ContraStimulus,
        // Members of the version the callers use (imm458): the adapter reads them through
        // GetStimulusStartLevel(manualMeasurement, isReflexSignalTypeNoise) and GetStimulusMaxLevel(manualMeasurement).
        IpsiStartLevel = StimulusStartLevel,
        IpsiLowerStartLevel = StimulusStartLevelNoise,
        IpsiMaxLevel = StimulusMaxLevel,
        ContraStartLevel = ManualStimulusLevel,
        // Members of the version the presentation (331) uses (imm-331).
        AutoStimulus = ReflexThresholdAutoStimulus,
        StimulusStartLevelRt = StimulusStartLevel,
        StimulusStartLevelRtNoise = StimulusStartLevelNoise,
        StimulusMaxLevelRt = StimulusMaxLevel,
        AutoStimulusLevelNarrow = 36864,
        AutoStimulusLevelNoise = 36865
    }
}
