/*
 * Declares the read-only noise reduction view settings, joining the Pmm configuration contract
 * with a configuration keyed by ViewSettingsCategory.
 */
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface
{
    public interface INoiseReductionConfiguration : IPmmConfiguration, IConfiguration<ViewSettingsCategory>
    {
        /// <summary>
        /// Nullable like Scale and FittingMode, so callers must handle a null value.
        /// </summary>
        CurveStyle? CurveStyle { get; }

        RangeDefinition RangeConfiguration { get; }

        OverlayDefinition OverlayConfiguration { get; }

        Scale? Scale { get; }

        FittingMode? FittingMode { get; }
    }
}
