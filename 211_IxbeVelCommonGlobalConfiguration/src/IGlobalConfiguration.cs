/*
 * Read-only view of the global configuration: report element styling, overlay data and the flag
 * that the commands and events in this namespace change.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public interface IGlobalConfiguration : IConfiguration<ViewSettingsCategory>
    {
        IReportElementConfiguration ReportElement { get; }
        IOverlayDataConfiguration OverlayDataConfiguration { get; }
        bool HideAllComments { get; }
    }
}
