/*
 * Gives the Eustachian tube function intact settings model one shared identifier, built around a
 * fixed Guid and created lazily on first access.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public class EustachianTubeFunctionIntactMeasurementSettingsModelId : SettingsModelId
    {
        /// <summary>
        /// Private so that UniqueId is the only way to obtain an instance, which keeps a single
        /// identifier object per process.
        /// </summary>
        private EustachianTubeFunctionIntactMeasurementSettingsModelId()
            : base(new Guid("DE1728A4-A3B5-4328-BABA-685A7F4F80B5"))
        {
        }

        public static EustachianTubeFunctionIntactMeasurementSettingsModelId UniqueId => TheId.Value;

        /// <summary>
        /// Lazy defers construction to the first UniqueId read and, in its default mode, creates
        /// the instance once across threads.
        /// </summary>
        private static readonly Lazy<EustachianTubeFunctionIntactMeasurementSettingsModelId>
            TheId = new Lazy<EustachianTubeFunctionIntactMeasurementSettingsModelId>(() => new EustachianTubeFunctionIntactMeasurementSettingsModelId());
    }
}
