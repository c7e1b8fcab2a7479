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

  public interface IPtaConfiguration
  {
    /// <summary>
    /// Each sequence is settable so the averaging frequencies for air and bone conduction can be
    /// replaced as a whole.
    /// </summary>
    System.Collections.Generic.IEnumerable<FrequencyMultiplier> AC { get; set; }
    System.Collections.Generic.IEnumerable<FrequencyMultiplier> BC { get; set; }
  }

  public interface IPediatricConfiguration
  {
    /// <summary>
    /// Nullable, so null stands for a 6 kHz option that has not been set.
    /// </summary>
    bool? Enable6kHz { get; set; }
  }
}
