namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// The kind of a speech result row as the screen shows it; WpfEnumUtil maps it to and from the
    /// stored SpeechMeasurementType (None is UNDEF).
    /// </summary>
    public enum SpeechTestType
    {
        UNDEF,
        SDT,
        SRT,
        MCL,
        UCL,
        WRS
    }

    /// <summary>
    /// What the level cells of a speech result row show: the level, a no-response, could-not-test
    /// or did-not-test mark, or only the ear side.
    /// </summary>
    public enum LevelViewMode
    {
        frLevel,
        NR,
        CNT,
        DNT,
        EarSide
    }

    /// <summary>The transducer column of a speech or ANL result row: air conduction or sound field.</summary>
    public enum Transducer
    {
        AC,
        SF
    }
}
