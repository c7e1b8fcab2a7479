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
    }
}
