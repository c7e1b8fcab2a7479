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
        InitializedCompleted
    }
}
