/*
 * Makes the rear configuration model available as the command model repository for
 * RearConfigurationId. The constructor looks up the model once from the view-settings
 * configuration repository, using the rear id converted to a ConfigurationModelId. Every call to
 * GetCommandModel then returns that same instance.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<RearConfigurationId>))]
    public class RearConfigurationModelRepository : ICommandModelRepository<RearConfigurationId>, IGlobalSingletonDependency
    {
        public RearConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The cast throws InvalidCastException if the stored model does not implement the
            // generic rear command interface. The lookup happens only once, at construction.
            _aidedResponseConfigurationModel = (ICommandModel<RearConfigurationId, IDomainCommand<RearConfigurationId>>)configurationRepository.GetConfigurationModel((ConfigurationModelId)RearConfigurationId.UniqueId);
        }

        /// <summary>
        /// aggregateId is ignored, so the same model comes back for any id.
        /// </summary>
        public ICommandModel<RearConfigurationId, IDomainCommand<RearConfigurationId>> GetCommandModel(RearConfigurationId aggregateId)
        {
            return _aidedResponseConfigurationModel;
        }

        private ICommandModel<RearConfigurationId, IDomainCommand<RearConfigurationId>> _aidedResponseConfigurationModel;
    }
}
