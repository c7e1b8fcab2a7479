using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
  /// <summary>
  /// The tone configuration models of a configuration category.
  /// </summary>
  public interface IToneCfgModelRepository<TCategory> : ICfgModelRepository<ToneConfigurationId, IToneConfigurationModels, IToneConfiguration, TCategory>, IGlobalSingletonDependency
    where TCategory : ConfigurationCategory
  {
  }
}
