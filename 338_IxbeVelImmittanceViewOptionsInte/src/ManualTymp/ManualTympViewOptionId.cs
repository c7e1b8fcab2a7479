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
    }
}
