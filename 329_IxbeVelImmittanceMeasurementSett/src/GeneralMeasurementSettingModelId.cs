/*
 * Provides the single shared identifier for the general measurement settings model, wrapping a
 * fixed Guid behind a lazily created instance.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public sealed class GeneralMeasurementSettingModelId : SettingsModelId
    {
        /// <summary>
        /// The private constructor means every caller receives the same object through UniqueId.
        /// </summary>
        private GeneralMeasurementSettingModelId()
            : base(new Guid("51A4E7A1-361F-4700-8A13-B111FFEEE932"))
        {
        }

        public static GeneralMeasurementSettingModelId UniqueId => TheId.Value;

        private static readonly Lazy<GeneralMeasurementSettingModelId> TheId = new Lazy<GeneralMeasurementSettingModelId>(() => new GeneralMeasurementSettingModelId());
    }
}
