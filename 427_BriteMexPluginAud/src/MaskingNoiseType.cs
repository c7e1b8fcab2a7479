namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes masking noise type.</summary>
    public enum MaskingNoiseType
    {
        /// <summary>
        /// Abbreviated noise type names; the values run in declaration order from zero.
        /// </summary>
        NBN,
        WN,
        SN,
        TEN
    }
}
