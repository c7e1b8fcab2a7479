/*
 * Holds the single, lazily created identifier for the reflex screening settings model, built
 * around a fixed Guid and tagged on its events and command.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public sealed class ReflexScreeningMeasurementSettingsModelId : SettingsModelId
    {
        private ReflexScreeningMeasurementSettingsModelId()
            : base(new Guid("ABF5E05C-56B8-4981-85F8-6F63D32E2CDB"))
        {
        }

        public static ReflexScreeningMeasurementSettingsModelId UniqueId => theId.Value;

        /// <summary>
        /// The first UniqueId read creates the instance through Lazy, and later reads return that
        /// same object.
        /// </summary>
        static Lazy<ReflexScreeningMeasurementSettingsModelId> theId = new Lazy<ReflexScreeningMeasurementSettingsModelId>(() => new ReflexScreeningMeasurementSettingsModelId());
    }
}
