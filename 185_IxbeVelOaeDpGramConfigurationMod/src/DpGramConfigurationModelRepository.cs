/*
 * Supplies the single DP-gram configuration command model, which is looked up once from the
 * view-settings configuration repository by the fixed unique id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpGramConfigurationModel
{
    /// <inheritdoc />
    [RegisterType(typeof(ICommandModelRepository<DpGramConfigurationId>))]
    public class DpGramConfigurationModelRepository : ICommandModelRepository<DpGramConfigurationId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Fetched once in the constructor and shared by every caller.
        /// </summary>
        private readonly ICommandModel<DpGramConfigurationId, IDomainCommand<DpGramConfigurationId>> _dpGramConfigurationModel;

        /// <inheritdoc />
        public DpGramConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The explicit cast throws InvalidCastException if the stored model does not implement
            // this command-model interface.
            _dpGramConfigurationModel = (ICommandModel<DpGramConfigurationId, IDomainCommand<DpGramConfigurationId>>)configurationRepository.GetConfigurationModel(DpGramConfigurationId.UniqueId);
        }

        /// <inheritdoc />
        public ICommandModel<DpGramConfigurationId, IDomainCommand<DpGramConfigurationId>> GetCommandModel(DpGramConfigurationId aggregateId)
        {
            // The aggregate id is not used; every id receives the same instance.
            return _dpGramConfigurationModel;
        }
    }
}
