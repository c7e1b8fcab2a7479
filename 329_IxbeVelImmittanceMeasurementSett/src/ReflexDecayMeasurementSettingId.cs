namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// These ids key the boxed values in SetReflexDecayMeasurementSettingsCommand, so each id's
    /// value type must stay the same for all senders and readers.
    /// </summary>
    public enum ReflexDecayMeasurementSettingId
    {
        Unknown,
        PreTime,
        StimTime,
        PostTime,
        PauseTime,
        ManualSignalType,
        DecayLevelRoof,
        ManualStimulusOutput,
        StimulusIncrementLevel,
        ManualStimulusLevel,
        IncludeIpsiDecayInAutoSequence,
        IncludeContraDecayInAutoSequence,
        ReflexDecayAutoStimulus,
        DecayStimulusOrderInAutoSequence,
        MaxAllowedStimulusLevel,
        PumpDuringStimulus,
        InitializedCompleted,
        // Members of the version the callers use.
        AutoStimulus1000Hz,
        AutoStimulus500Hz,
        DecayPresentationOrder,
        MeasureReflexDecayOperations,
        NotAssigned,
        SettingDecayMethodAutoStimulus,
        SettingDecayMethodIncreaseLevelSize,
        SettingDecayMethodInterStimInterval,
        SettingDecayMethodManualStimulusLevel,
        SettingDecayMethodMeasureNoise1000,
        SettingDecayMethodPostStimPause,
        SettingDecayMethodPreStimPause,
        SettingDecayMethodPumpDuringStimulus,
        SettingDecayMethodSequenceIncludeContra,
        SettingDecayMethodSequenceIncludeIpsi,
        SettingDecayMethodSequencePresentationOrder,
        SettingDecayMethodSequenceStimulusMaxLevel,
        SettingDecayMethodSignalType,
        SettingDecayMethodStimTime,
        SettingDecayMethodStimulusOutput,
        // Members of the version the callers use: 333 sets the decay's stimulus output to Off
        // under this name when no contra phone is attached.
        DecayStimulusOutput = ManualStimulusOutput,
        // The query model's (328) names of the settings the validator takes under the names above.
        InitializedFromProvider = InitializedCompleted,
        SequencePresentationOrder = DecayPresentationOrder,
        SequenceSignalTypes = ReflexDecayAutoStimulus,
        // The level 333's reflex sink writes for each decay curve: the decay's stimulus level.
        StimulusLevel = ManualStimulusLevel,
        // Members of the version the callers use.
        SignalType = ManualSignalType,
        DecayStimulusOrder = DecayStimulusOrderInAutoSequence,
        StimulusLevelRoof = DecayLevelRoof,
        HardwareSettings = ReflexDecayAutoStimulus,
        InterStimulusInterval = PauseTime,
        NULL = Unknown,
        StimulusOrder = DecayPresentationOrder,
        Count = InitializedCompleted,
        ReflexAutoStimulus = ReflexDecayAutoStimulus,
        ReflexSignalType = ManualSignalType,
        DecayOrderInAutoSequence = DecayStimulusOrderInAutoSequence,
        ManualStimulusIncrement = StimulusIncrementLevel,
        // Members of the version the callers use (imm458).
        RepTimeDecay = PauseTime,
        // Members of the version the presentation (331) uses.
        AutoStimulus = ReflexDecayAutoStimulus,
        SelectedStimulusTypes = 36864
    }
}
