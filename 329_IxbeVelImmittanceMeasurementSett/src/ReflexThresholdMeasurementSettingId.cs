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
        DevicedBump,
        IncludePulsedBilateralInSequencer,
        None,
        NotSet,
        ReflexThresholdStimulus,
        // Members of the version the callers use: 333 sets the threshold's stimulus output
        // to Off under this name when no contra phone is attached.
        ThrStimulusOutput = ManualStimulusOutput,
        // The validator's and the settings info's (328) names of the settings above.
        CriterionValue = ThresholdCriterion,
        HighRangeStimulusStartLevel = StimulusStartLevel,
        LowRangeStimulusStartLevel = StimulusStartLevelNoise,
        IncludeIpsi = IncludeIpsiThresholdInAutoSequence,
        IncludeContra = IncludeContraThresholdInAutoSequence,
        IncludeIpsiHearingLossInSequencer = IncludeIpsiThresholdInAutoSequence,
        IncludeContraHearingLossInSequencer = IncludeContraThresholdInAutoSequence,
        StimulusOutputMultisignal = ManualStimulusOutput,
        InitializedFromProvider = InitializedCompleted,
        // The model's (328) name of the manual level it lowers to a new ceiling.
        ManualLevel = ManualStimulusLevel,
        // Members of the version the callers use.
        ReflexAutoStimulus = ReflexThresholdAutoStimulus,
        StimulusLevel = ManualStimulusLevel,
        ContraThresholdInAutoSequenceInitialized = InitializedCompleted,
        IncludeContraThresholdInAutoSequenceValue = IncludeContraThresholdInAutoSequence,
        IncludeIpsiThresholdInAutoSequenceValue = IncludeIpsiThresholdInAutoSequence,
        ReflexThresholdAutoStimulusValue = ReflexThresholdAutoStimulus,
        SignalTypeValue = ManualSignalType,
        ThresholdCriterionValue = ThresholdCriterion,
        ThresholdSearchValue = ThresholdSearch,
        TheContraStimulus = ContraStimulus,
        // Members of the version the callers use (imm458): the adapter reads them through
        // GetStimulusStartLevel(manualMeasurement, isReflexSignalTypeNoise) and GetStimulusMaxLevel(manualMeasurement).
        IpsiStartLevel = StimulusStartLevel,
        IpsiLowerStartLevel = StimulusStartLevelNoise,
        IpsiMaxLevel = StimulusMaxLevel,
        ContraStartLevel = ManualStimulusLevel,
        // Members of the version the presentation (331) uses.
        AutoStimulus = ReflexThresholdAutoStimulus,
        StimulusStartLevelRt = StimulusStartLevel,
        StimulusStartLevelRtNoise = StimulusStartLevelNoise,
        StimulusMaxLevelRt = StimulusMaxLevel,
        AutoStimulusLevelNarrow = StimulusStartLevel,
        AutoStimulusLevelNoise = StimulusStartLevelNoise
    }
}
