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
        MeasurementSequence,
        None,
        // Members of the version the callers use.
        NULL = Unknown,
        // The presentation's (331) and the validator's name of the pressure the user sets.
        DesiredPressure = DesiredManualTympPressure,
    }
}
