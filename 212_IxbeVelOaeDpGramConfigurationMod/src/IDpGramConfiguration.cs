/*
 * Describes the view settings of the DP-gram that can be read: plot position, overlays, normative
 * data, curve colors, left and right visibility, displayed DP and historic curve selection.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

    /// <summary>
    /// Interface for DP Gram Configuration.
    /// </summary>
    public interface IDpGramConfiguration : IConfiguration<ViewSettingsCategory>
    {
        /// <summary>
        /// Nullable, so a configuration may have no plot position set.
        /// </summary>
        DpPlotPosition? DpPlotPosition { get; }

        OverlayConfiguration OverlayConfiguration { get; }

        NormativeData NormativeDataConfiguration { get; }

        IDpCurveColors CurveColors { get; }

        IDpCurveVisibility CurveVisibilityLeft { get; }

        IDpCurveVisibility CurveVisibilityRight { get; }

        /// <summary>
        /// This is the only member with a setter, and all the other members are read-only through
        /// this interface.
        /// </summary>
        DisplayDp? DisplayDp { get; set; }

        IDpGramCurveSelection CurveSelection { get; }
    }
}
