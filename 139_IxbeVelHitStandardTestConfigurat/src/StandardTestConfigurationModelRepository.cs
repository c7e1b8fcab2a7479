/*
 * Supplies the command model for StandardTestConfigurationId aggregates. It resolves the model
 * once, at construction, from the view settings configuration repository and casts it to the
 * command model interface. Every later lookup returns that same instance.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel
{
    [RegisterTypeAttribute(typeof(ICommandModelRepository<StandardTestConfigurationId>))]
    public class StandardTestConfigurationModelRepository 
        : ICommandModelRepository<StandardTestConfigurationId>
        , IGlobalSingletonDependency
    {
        private ICommandModel<StandardTestConfigurationId, IDomainCommand<StandardTestConfigurationId>> _standardTestConfigurationModel;

        public ICommandModel<StandardTestConfigurationId, IDomainCommand<StandardTestConfigurationId>> GetCommandModel(StandardTestConfigurationId aggregateId)
        {
            // The aggregateId argument is ignored. Any id gets the instance resolved in the
            // constructor.
            return _standardTestConfigurationModel;
        }

        public StandardTestConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The explicit cast throws InvalidCastException when the returned model does not
            // implement the IDomainCommand command model interface. A null result passes through
            // as null.
            _standardTestConfigurationModel = (ICommandModel<StandardTestConfigurationId, IDomainCommand<StandardTestConfigurationId>>)configurationRepository.GetConfigurationModel(StandardTestConfigurationId.UniqueId);
        }
    }
}
