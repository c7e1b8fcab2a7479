namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    /// <summary>
    /// Unknown is the default value and names no setting.
    /// </summary>
    public enum ManualTympMeasurementSettingId
    {
        Unknown,
        MinimumPressure,
        MaximumPressure,
        ResetPressure,
        DesiredManualTympPressure,
        // Members of the version the callers use.
        DesiredPressure,
        MeasurementSequence,
        None,
        // Members of the version the callers use (imm455).
        NULL = Unknown,
    }
}
