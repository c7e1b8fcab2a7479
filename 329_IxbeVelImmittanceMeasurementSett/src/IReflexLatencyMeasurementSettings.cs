/*
 * Latency settings add only a manual stimulus level and an integer level ceiling to the shared
 * reflex settings.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IReflexLatencyMeasurementSettings
        : IReflexMeasurementSettings
    {
        double ManualStimulusLevel { get; }

        int MaxAllowedStimulusLevel { get; }
    }
}
