/*
 * Exposes the current DpIo configuration and accepts domain commands addressed by
 * ConfigurationModelId; it is also an ICompositionDependency of the DI framework.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public interface IDpIoConfigurationModel: IConfigurationModel<ViewSettingsCategory>, ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>, ICompositionDependency
  {
    IDpIoConfiguration DpIoConfiguration { get; }
  }
}
