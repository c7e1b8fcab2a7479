/*
 * Supplies the reflex latency settings model with one shared identifier, wrapping a fixed Guid in
 * a lazily constructed instance.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public class ReflexLatencyMeasurementSettingsModelId : SettingsModelId
    {
        /// <summary>
        /// Private, so that the Lazy field below is the only place an instance is created.
        /// </summary>
        private ReflexLatencyMeasurementSettingsModelId()
            : base(new Guid("79D7A9C8-9535-49C5-91E7-423E2509EA3F"))
        {
        }

        public static ReflexLatencyMeasurementSettingsModelId UniqueId => TheId.Value;

        private static readonly Lazy<ReflexLatencyMeasurementSettingsModelId> TheId = new Lazy<ReflexLatencyMeasurementSettingsModelId>(() => new ReflexLatencyMeasurementSettingsModelId());
    }
}
