/*
 * Supplies the command model for free-style configuration ids. At construction it fetches the
 * model stored under FreeStyleConfigurationId.UniqueId in the view-settings configuration
 * repository and keeps it. Every request for a command model then returns that same instance.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStyleConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<FreeStyleConfigurationId>))]
    public class FreeStyleConfigurationModelRepository : ICommandModelRepository<FreeStyleConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<FreeStyleConfigurationId, IDomainCommand<FreeStyleConfigurationId>> _freeStyleCfgModel;

        public FreeStyleConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> cfgRepository)
        {
            // The explicit cast throws InvalidCastException if the stored model does not implement
            // this command-model interface.
            _freeStyleCfgModel = (ICommandModel<FreeStyleConfigurationId, IDomainCommand<FreeStyleConfigurationId>>)cfgRepository.GetConfigurationModel(FreeStyleConfigurationId.UniqueId);
        }

        /// <summary>
        /// The aggregate id is ignored, so every id maps to the single model captured at
        /// construction.
        /// </summary>
        public ICommandModel<FreeStyleConfigurationId, IDomainCommand<FreeStyleConfigurationId>> GetCommandModel(FreeStyleConfigurationId aggregateId)
        {
            return _freeStyleCfgModel;
        }
    }
}
