/*
 * Keys for reflex latency settings. Every member has its own value, so MaximumAllowedStimulusLevel
 * (6) and MaxAllowedStimulusLevel (4) are separate keys.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public enum ReflexLatencyMeasurementSettingId
    {
        Unknown,
        ManualSignalType,
        ManualStimulusOutput,
        ManualStimulusLevel,
        MaxAllowedStimulusLevel,
        // Members of the version the callers use.
        DesiredLevel,
        MaximumAllowedStimulusLevel,
        None,
        SignalType,
        StimulusOutput,
    }
}
