namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    public enum ReflexThresholdViewOptionId
    {
        /// <summary>
        /// Zero is the default for an unset or unrecognised option.
        /// </summary>
        Unknown = 0,
        DeflectionScale,
        AlwaysShowThresholdFrequency,            // Always display the boundaries for each threshold frequency
        // Members of the version the callers use.
        AlwaysShowFrequencies = AlwaysShowThresholdFrequency,
        AlwaysShowThresholdFrequenciesValue = AlwaysShowThresholdFrequency,
        // Members of the version the callers use (imm458).
        TraceSelection = 36864,
    }
}
