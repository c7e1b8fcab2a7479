namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    public enum SignalType
    {
        Unknown,
        NoSignal,
        Tone,
        Warble,
        NbnMasking,
        SpeechNoise,
        WhiteNoise,
        PinkNoise,
        AUX,
        Mic,
        NbnStimulus,
        FileStreamStimulus,
        CdStreamStimulus,
        TEN,
        ISTS,
        FileStreamNoEq,
        SourceA,
        SourceB,

        // The tinnitus signals the session parser names
        PureTone = Tone,
        Continuous = 100,
        ContinuousL,
        ContinuousR,
        ContinuousLRSame,
        ContinuousInterauralPhaseDifference,
        ShortContinuous,
        EchoBurstHighLevel,
        EchoBurstLowLevel,
        EchoBurstMiddleLevel,
        PulsatingTone,
        Pulsing,
        Short,
        Burst,
        Long,
        LongPeriodic,
        Subjective,
        // names the tinnitus presentation (307) uses
        noiseDat
    } ;

    /// <summary>
    /// Undefined is the last member, not 0, so a default value reads as Complete and counts as data
    /// in IsValid.
    /// </summary>
    public enum TinnitusInhibChar
    {
        Complete,
        Partial,
        Reduced,
        Absent,
        Undefined,

        // The names the session parser uses, in the same order as the audiometer data's
        HasInhibCharMasking = Complete,
        HasInhibChar = Partial,
        NoInhibChar = Absent,
        NotTested = Undefined,
        // names the tinnitus presentation (307) uses
        noDat = Undefined
    } ;

    /// <summary>
    /// Undefined is the last member, so default(TinnitusMaskability) is Complete, which IsValid
    /// treats as data.
    /// </summary>
    public enum TinnitusMaskability
    {
        Complete,
        Partial,
        None,
        Exacerbation,
        Undefined,

        // The names the session parser uses, in the same order as the audiometer data's
        BeyondLimitHighAndPlausible = Complete,
        BeyondLimitAndALittlePlausible = Partial,
        NoBeyondLimitPlausible = None,
        NoBeyondLimitImplausible = Exacerbation,
        NotTested = Undefined,
        // names the tinnitus presentation (307) uses
        noDat = Undefined
    } ;
}
