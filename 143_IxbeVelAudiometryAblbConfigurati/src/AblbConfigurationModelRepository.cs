/*
 * Serves the one configuration command model for every aggregate id. The constructor fetches the
 * model once from the configuration repository under AblbConfigurationId.UniqueId, and
 * GetCommandModel then returns that same instance.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<AblbConfigurationId>))]
    public class AblbConfigurationModelRepository : ICommandModelRepository<AblbConfigurationId>, IGlobalSingletonDependency
    {
        private readonly ICommandModel<AblbConfigurationId, IDomainCommand<AblbConfigurationId>> _cfgModel;

        public AblbConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The cast throws InvalidCastException if the stored model lacks this interface, while
            // a null result stays null and is returned as is.
            _cfgModel = (ICommandModel<AblbConfigurationId, IDomainCommand<AblbConfigurationId>>)
                        configurationRepository.GetConfigurationModel(AblbConfigurationId.UniqueId);
        }

        #region ICommandModelRepository<AblbConfigurationId> implementation

        public ICommandModel<AblbConfigurationId, IDomainCommand<AblbConfigurationId>> GetCommandModel(AblbConfigurationId aggregateId)
        {
            // aggregateId is ignored, so any id yields the single model.
            return _cfgModel;
        }

        #endregion
    }
}
