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
        // Members of the version the callers use.
        AuralComfortRegistrationActivated,
        ProbeCheckActivated,
        SoftwareScreenActivated,
        TympanometryActivated,
        ZodiacOaeActivated,
        ZodiacOaeDeactivated,
        ZodiakAereflexActivated,
        ZodiakDPgramActivated,
        ZodiakReflexDecayActivated,
        ZodiakTeoaeActivated,
        // Aliases last, so that the members above keep values of their own.
        TympScreening = TympScreeningActivated,
        ReflexThreshold = ReflexThresholdActivated,
        ReflexDecay = ReflexDecayActivated,
        ReflexMonitoring = YMonitoringActivated,
        Acoustic = ReflexLatencyActivated,
        EtfpScreening = ETFPActivated,
        ManualTymp = ManualTympActivated,
        // Members of the version the callers use (imm458): the event each of 456's test modalities
        // raises when it becomes active.
        Wakeup = TympScreeningActivated,
        START_THRESHOLD = ReflexThresholdActivated,
        CheckDevice = ReflexDecayActivated,
        SETUP_CHANGED = YMonitoringActivated,
        Reflex = ReflexLatencyActivated,
        CheckProbeTones = ETFPActivated,
        TympCompare = TympCompareActivated,
        // Members of the version the presentation (331) uses: the manual tymp screen's
        // activation (456 ManualTympTm).
        LinkPressed = ManualTympActivated
    }
}
