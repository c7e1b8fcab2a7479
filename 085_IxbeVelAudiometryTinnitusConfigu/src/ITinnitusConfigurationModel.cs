/*
 * A view-settings configuration model that also accepts domain commands keyed by configuration
 * model id, is a composition dependency, and exposes the tinnitus configuration.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface
{
    public interface ITinnitusConfigurationModel : IConfigurationModel<ViewSettingsCategory>, ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency
    {
        ITinnitusConfiguration TinnitusConfiguration { get; }
    }
}
