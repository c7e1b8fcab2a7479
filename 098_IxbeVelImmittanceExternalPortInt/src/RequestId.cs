namespace IxbeVel.Immittance.ExternalPort.Interface
{
    /// <summary>
    /// Each member matches one IExternalPort method by name; keep both lists in step.
    /// </summary>
    public enum RequestId
    {
        OpenDeviceSelection,
        ActivateTympScreening,
        ActivateReflexThreshold,
        ActivateReflexDecay,
        // The names the plug-in's event adapter (459) handles them by.
        SelectDevice = OpenDeviceSelection,
        RequestTympScreeningTm = ActivateTympScreening,
        RequestReflexThresholdTm = ActivateReflexThreshold,
        RequestReflexDecayTm = ActivateReflexDecay
    }
}
