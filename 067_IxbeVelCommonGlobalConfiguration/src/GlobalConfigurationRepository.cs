/*
 * Stores at most one command model in a single field. GetCommandModel ignores the id it is given
 * and returns that model, which is null before Add or after Clear. Add overwrites whatever was
 * stored before.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<GlobalConfigurationId>))]
    [RegisterType(typeof(IGlobalConfigurationRepository))]
    public class GlobalConfigurationRepository :ICommandModelRepository<GlobalConfigurationId>, IGlobalSingletonDependency, IGlobalConfigurationRepository
    {
        /// <summary>
        /// Null until Add is called, and null again after Clear.
        /// </summary>
        private ICommandModel<GlobalConfigurationId, IDomainCommand<GlobalConfigurationId>> _theConfig;

        public ICommandModel<GlobalConfigurationId, IDomainCommand<GlobalConfigurationId>> GetCommandModel(GlobalConfigurationId aggregateId)
        {
            return _theConfig;
        }

        public void Clear()
        {
            _theConfig = null;
        }

        public void Add(ICommandModel<GlobalConfigurationId, IDomainCommand<GlobalConfigurationId>> config)
        {
            _theConfig = config;
        }
    }
}
