/*
 * Configuration contract in ViewSettingsCategory that adds a WPF curve color, which may be null.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System.Windows.Media;


namespace IxbeVel.Pmm.ReorConfigurationModel.Interface
{
    public interface IReorConfiguration : IConfiguration<ViewSettingsCategory>
    {
        Color? CurveColor { get; }
    }
}
