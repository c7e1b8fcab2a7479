namespace IxbeVel.Immittance.ExternalPort.Interface
{
    /// <summary>
    /// Enum values follow declaration order, so inserting or reordering members changes their
    /// numbers.
    /// </summary>
    public enum PlatformEventId 
    {
        TympScreeningActivated,
        ReflexThresholdActivated,
        WidebandActivated,
        ReflexDecayActivated,
        ReflexLatencyActivated,
        YMonitoringActivated,
        ETFPActivated,
        ManualTympActivated,
        TympCompareActivated,
        ImmittanceDeactivated,
        ImmittanceActivated,
    }
}
