/*
 * Supplies one shared identifier for the reflex threshold settings model, wrapping a fixed Guid in
 * a lazily constructed instance.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public sealed class ReflexThresholdMeasurementSettingsModelId : SettingsModelId
    {
        private ReflexThresholdMeasurementSettingsModelId()
            : base(new Guid("66DF4C48-A75E-44D8-A5F2-62955ABDA438"))
        {
        }

        public static ReflexThresholdMeasurementSettingsModelId UniqueId => theId.Value;

        /// <summary>
        /// Lazy delays construction until the first UniqueId read and then reuses that instance.
        /// </summary>
        private static Lazy<ReflexThresholdMeasurementSettingsModelId> theId = new Lazy<ReflexThresholdMeasurementSettingsModelId>(() => new ReflexThresholdMeasurementSettingsModelId());
    }
}
