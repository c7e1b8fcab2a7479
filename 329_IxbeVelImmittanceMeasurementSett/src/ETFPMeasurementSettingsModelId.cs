/*
 * Supplies one shared, lazily created identifier for the ETFP measurement settings model, built on
 * a fixed Guid that events and commands use to tag that model.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System;

    using IxbeVel.Immittance.Interface;

    public class ETFPMeasurementSettingsModelId : SettingsModelId
    {
        private ETFPMeasurementSettingsModelId()
            : base(new Guid("517D0DE2-E0E5-47E7-8AF6-1E42C086A78B"))
        {
        }

        public static ETFPMeasurementSettingsModelId UniqueId => TheId.Value;

        /// <summary>
        /// Lazy builds the instance on the first UniqueId read, and its default mode creates it
        /// only once even across threads.
        /// </summary>
        private static readonly Lazy<ETFPMeasurementSettingsModelId> TheId = new Lazy<ETFPMeasurementSettingsModelId>(() => new ETFPMeasurementSettingsModelId());
    }
}
