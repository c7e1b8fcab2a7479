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
        ActivateReflexDecay
    }
}
