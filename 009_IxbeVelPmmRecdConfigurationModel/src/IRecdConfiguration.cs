/*
 * Read-only view of a configuration in the view-settings category, exposing its overlay settings
 * and curve display options.
 */
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System.Windows.Media;

namespace IxbeVel.Pmm.RecdConfigurationModel.Interface
{
    public interface IRecdConfiguration : IConfiguration<ViewSettingsCategory>
    {
        RecdOverlayConfiguration OverlayConfiguration { get; }

        /// <summary>
        /// The nullable curve options may be absent, while CurveVisibility is a plain bool.
        /// </summary>
        FittingMode? FittingMode { get; }

        CurveStyle? CurveStyle { get; }

        Color? CurveColor { get; }

        bool CurveVisibility { get; }
    }
}
