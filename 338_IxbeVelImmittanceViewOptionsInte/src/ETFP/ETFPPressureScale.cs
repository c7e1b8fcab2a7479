namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    /// <summary>
    /// Pressure ranges offered for the ETFP view; Positive is the first value.
    /// </summary>
    public enum ETFPPressureScale
    {
        Positive,
        Negative,
        PositiveAndNegativeScale,
        ExtendedScale,
        // Members of the version the callers use (imm458).
        Automatic = 36864,
        Manual300Dapa = 36865,
        Manual500Dapa = 36866,
        Manual800Dapa = 36867,
        // Members of the version the presentation (331) uses: its symmetric scales are
        // the positive-and-negative and the extended ones.
        Symmetric475 = PositiveAndNegativeScale,
        Symmetric600 = ExtendedScale
    }
}
