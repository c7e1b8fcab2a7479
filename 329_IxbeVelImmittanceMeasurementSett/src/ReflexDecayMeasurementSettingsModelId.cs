/*
 * Holds the single lazily created identifier for the reflex decay settings model, built on a fixed
 * Guid that its events use.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public sealed class ReflexDecayMeasurementSettingsModelId : SettingsModelId
    {
        private ReflexDecayMeasurementSettingsModelId()
            : base(new Guid("CD66715A-B36B-444B-9A37-9AC27725F113"))
        {
        }

        public static ReflexDecayMeasurementSettingsModelId UniqueId => theId.Value;

        /// <summary>
        /// Lazy runs the private constructor on the first UniqueId read, so each later read returns
        /// that same instance.
        /// </summary>
        static Lazy<ReflexDecayMeasurementSettingsModelId> theId = new Lazy<ReflexDecayMeasurementSettingsModelId>(() => new ReflexDecayMeasurementSettingsModelId());
    }
}
