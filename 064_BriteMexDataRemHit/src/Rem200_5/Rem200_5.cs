namespace BriteMex.Data.RemHit.Rem200_5
{
    /// <summary>
    /// Zero is Unknown, so an unset field reads as Unknown rather than as a real presenter.
    /// </summary>
    public enum TRecdSoundPresenter
    {
        Unknown = 0,
        Internal = 1,
        External = 2,
        // The REM service interface's (489) names: the internal presenter; the key emulation's (the fitting software presents the sound) the external one
        normal = Internal,
        fit25 = External,
    }

    /// <summary>
    /// Zero is Unknown, so an unset target type reads as Unknown.
    /// </summary>
    public enum TTargetType
    {
        Unknown = 0,
        Reig = 1,
        Reag = 2,
    }
}

namespace BriteMex.Data.RemHit.Rem200_6
{
    /// <summary>
    /// Zero means the correction does not apply, so that is what an unset value reads as.
    /// </summary>
    public enum TStimulusCorrection
    {
        Not_Applicable = 0,
        HeadSurface = 1,
        UndisturbedField = 2,
        // The REM Noah converters' (075) names
        Undefined = Not_Applicable,
        EarLevel = HeadSurface,
        FreeField = UndisturbedField,
    }
}
