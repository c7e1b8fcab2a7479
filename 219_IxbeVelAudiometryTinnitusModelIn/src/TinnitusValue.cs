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
        SourceB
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
        Undefined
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
        Undefined
    } ;
}
