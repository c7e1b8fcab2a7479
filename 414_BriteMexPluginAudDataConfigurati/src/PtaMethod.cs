namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Pure-tone average method: Average uses the configured frequency multipliers, Fletcher the
    /// Fletcher average of the AC thresholds.
    /// </summary>
    public enum PtaMethod
    {
        Average,
        Fletcher
    }
}
