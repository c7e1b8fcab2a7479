/*
 * Exposes the Te settings as a configuration filed under the view settings category.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    public interface ITeConfigurationModel : IConfiguration<ViewSettingsCategory> {
        ITeConfiguration Configuration { get; }
    } // ITeConfigurationModel

} // namespace
