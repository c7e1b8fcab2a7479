namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    /// <summary>
    /// Unknown is first so a default enum value never names a real setting.
    /// </summary>
    public enum GeneralViewOptionId
    {
        Unknown,
        Unit,
        // Members of the version the callers use (imm458).
        ViewLayout = 36864,
    }
}
