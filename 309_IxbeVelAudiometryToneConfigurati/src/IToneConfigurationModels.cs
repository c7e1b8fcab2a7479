using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
  public interface IToneConfigurationModels : ICfgCommandModel<ToneConfigurationId, IToneConfiguration, ViewSettingsCategory>
  {
    IToneConfiguration ToneConfiguration { get; }
    IPtaConfiguration PtaConfiguration { get; }
    IToneSymbolConfiguration SymbolConfiguration { get; }
    IPediatricConfiguration PediatricConfiguration { get; }
  }
  // IPtaConfiguration and IPediatricConfiguration stand in their own files (IPtaConfiguration.cs, IPediatricConfiguration.cs).
}
