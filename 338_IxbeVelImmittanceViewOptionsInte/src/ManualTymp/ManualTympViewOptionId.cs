namespace IxbeVel.Immittance.ViewOptions.Interface.ManualTymp
{
    /// <summary>
    /// Unknown is first so a default enum value never names a real setting.
    /// </summary>
    public enum ManualTympViewOptionId
    {
        Unknown,
        UseBinauralView,
        TympCurvePresentation,
        // Members of the version the callers use (imm458).
        ManualTympCurvePresentation = TympCurvePresentation,
        // Members of the version the presentation (331) uses.
        UseBinaural = UseBinauralView,
        PressureUnit = 36864
    }
}
