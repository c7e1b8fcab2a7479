/*
 * Serves the DP-IO configuration model as the command model for any DpIoConfigurationId, looking
 * it up once in the configuration repository.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<DpIoConfigurationId>))]
    public class DpIoConfigurationModelRepository : ICommandModelRepository<DpIoConfigurationId>, IGlobalSingletonDependency
    {
        private readonly ICommandModel<DpIoConfigurationId, IDomainCommand<DpIoConfigurationId>>
            _dpIoConfigurationModel;

        public DpIoConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The lookup runs only at construction; the cast throws InvalidCastException if the
            // returned object does not implement the generic command-model interface.
            _dpIoConfigurationModel = (ICommandModel<DpIoConfigurationId, IDomainCommand<DpIoConfigurationId>>)
                configurationRepository.GetConfigurationModel(DpIoConfigurationId.UniqueId);
        }

        /// <summary>
        /// aggregateId is ignored: every call returns the same instance fetched in the constructor.
        /// </summary>
        public ICommandModel<DpIoConfigurationId, IDomainCommand<DpIoConfigurationId>> GetCommandModel(
            DpIoConfigurationId aggregateId)
        {
            return _dpIoConfigurationModel;
        }
    }
}
