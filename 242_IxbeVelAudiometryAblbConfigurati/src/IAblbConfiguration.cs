/*
 * Exposes an ABLB configuration in the view-settings category through a getter for its symbol
 * definition.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface
{
    public interface IAblbConfiguration : IConfiguration<ViewSettingsCategory>
    {
        AblbSymbolDefinition SymbolDictionary { get; }
    }
}
