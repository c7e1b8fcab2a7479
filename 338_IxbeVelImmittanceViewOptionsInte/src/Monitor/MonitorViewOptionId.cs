namespace IxbeVel.Immittance.ViewOptions.Interface.Monitor
{
    /// <summary>
    /// Unknown is first so a default enum value never names a real setting.
    /// </summary>
    public enum MonitorViewOptionId
    {
        Unknown,
        DeflectionScale,
        // Members of the version the callers use.
        NULL = Unknown,
        // Members of the version the callers use (imm458).
        ShowPlotRange = 36864,
    }
}
