namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// Keys for dictionaries of changed ETFP settings; Unknown is the default value.
    /// </summary>
    public enum ETFPMeasurementSettingId
    {
        Unknown,
        SweepSpeed,
        SweepDirection,
        PositivePressure,
        NegativePressure,
        // Members of the version the callers use.
        Invalid,
    }
}
