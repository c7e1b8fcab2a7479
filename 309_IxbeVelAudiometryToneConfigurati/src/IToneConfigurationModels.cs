/*
 * Declares the tone configuration command model: keyed by ToneConfigurationId, it combines the
 * configuration command interface over IToneConfiguration with a domain-command model, and exposes
 * tone, PTA, symbol and pediatric settings.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
  public interface IToneConfigurationModels : ICfgCommandModel<ToneConfigurationId, IToneConfiguration, ViewSettingsCategory>,
    ICommandModel<ToneConfigurationId, IDomainCommand<ToneConfigurationId>>
  {
    IToneConfiguration ToneConfiguration { get; }
    IPtaConfiguration PtaConfiguration { get; }
    /// <summary>
    /// Has the same type as IToneConfiguration.SymbolConfiguration, which gives the symbol
    /// dictionary and its file-system variant.
    /// </summary>
    IToneSymbolConfiguration SymbolConfiguration { get; }
    IPediatricConfiguration PediatricConfiguration { get; }
  }
  // IPtaConfiguration and IPediatricConfiguration stand in their own files (IPtaConfiguration.cs, IPediatricConfiguration.cs).
}
