using System;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.RearConfigurationModel.Interface
{
    /// <summary>
    /// View settings model interface.
    /// </summary>
    public interface IRearConfiguration : IPmmConfiguration, IConfiguration<ViewSettingsCategory>
    {
        /// <summary>
        /// Gets PMM Configuration Range Width.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        RangeDefinition RangeConfiguration { get; }

        /// <summary>
        /// Gets PMM Configuration Overlay Width.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        OverlayDefinition OverlayConfiguration { get; }

        /// <summary>
        /// Gets PMM Configuration Scale.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        Scale? Scale { get; }

        /// <summary>
        /// Gets PMM Configuration Compression Ratio.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        CompressionRatioResolution? CompressionRatio { get; }

        /// <summary>
        /// Gets PMM Configuration Fitting Mode.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        FittingMode? FittingMode { get; }

        /// <summary>
        /// Gets PMM Configuration curve style.
        /// <remarks>
        /// Returns null if not set.
        /// </remarks>
        /// </summary>
        CurveStyle? CurveStyle { get; }
    }
}
