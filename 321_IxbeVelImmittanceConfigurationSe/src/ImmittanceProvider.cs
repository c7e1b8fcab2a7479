namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    /// <summary>
    /// Device family for a PersistedDeviceInfo. The values are implicit, starting at zero.
    /// </summary>
    public enum ImmittanceProvider
    {
        OTOFlex,
        Zodiac,
        // Members of the version the callers use.
        Manual,
        Automatic,
        // Members of the version the callers use.
        OtoFlex = OTOFlex,
    }
}
