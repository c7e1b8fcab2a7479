/*
 * Gives command handlers the Recd configuration model. The constructor fetches that model from the
 * view-settings configuration repository by UniqueId, and the same instance is returned for every
 * aggregate id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<RecdConfigurationId>))]
    public class RecdConfigurationModelRepository :
        ICommandModelRepository<RecdConfigurationId>,
        IGlobalSingletonDependency
    {
        private ICommandModel<RecdConfigurationId, IDomainCommand<RecdConfigurationId>> _recdConfigurationModel;

        public RecdConfigurationModelRepository(
            IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // Looked up once; the cast throws InvalidCastException if the returned model does not
            // implement the RecdConfigurationId command interface.
            _recdConfigurationModel =
                (ICommandModel<RecdConfigurationId, IDomainCommand<RecdConfigurationId>>)
                configurationRepository.GetConfigurationModel((ConfigurationModelId)RecdConfigurationId.UniqueId);
        }

        /// <summary>
        /// aggregateId is ignored.
        /// </summary>
        public ICommandModel<RecdConfigurationId, IDomainCommand<RecdConfigurationId>> GetCommandModel(
            RecdConfigurationId aggregateId)
        {
            return _recdConfigurationModel;
        }
    }
}
