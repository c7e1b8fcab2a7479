using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface
{
    /// <summary>
    /// The model that owns the standard test settings and takes the commands that change them.
    /// </summary>
    public interface IStandardTestConfigurationModel : IConfigurationModel<ViewSettingsCategory>
    {
        IStandardTestConfiguration StandardTestConfiguration { get; }
    }
}
