/*
 * Hands out one Reor command model for every aggregate id. The constructor fetches the
 * configuration model registered under ReorConfigurationId.UniqueId from the view-settings
 * repository and casts it, and GetCommandModel returns that same instance whatever id is passed.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ReorConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<ReorConfigurationId>))]
    public class ReorConfigurationModelRepository : ICommandModelRepository<ReorConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<ReorConfigurationId, IDomainCommand<ReorConfigurationId>> _reorConfigurationModel;
        public ReorConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The explicit cast throws InvalidCastException if the returned model does not
            // implement the Reor domain-command interface.
            _reorConfigurationModel = (ICommandModel<ReorConfigurationId, IDomainCommand<ReorConfigurationId>>)
                                      configurationRepository.GetConfigurationModel(ReorConfigurationId.UniqueId);
        }

        public ICommandModel<ReorConfigurationId, IDomainCommand<ReorConfigurationId>> GetCommandModel(ReorConfigurationId aggregateId)
        {
            return _reorConfigurationModel;
        }
    }
}
