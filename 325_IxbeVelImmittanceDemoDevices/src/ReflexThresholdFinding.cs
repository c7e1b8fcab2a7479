namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// DO NOT REORDER 
    /// </summary>
    internal enum ReflexThresholdFinding
    {
        NotThreshold = 0,
        NothingFound,
        OnlyPresenceFound,
        AbsenceFound,
        AbsenceAndPresenceFound,
        // Members of the version the callers use (imm).
        NoneFound,
    }
}
