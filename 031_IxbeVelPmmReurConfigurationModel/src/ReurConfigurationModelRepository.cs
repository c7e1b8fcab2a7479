/*
 * Fetches the REUR command model once from the configuration repository when constructed, then
 * returns that same instance for every command model request.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ReurConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurConfigurationModel
{
    /// <summary>
    /// Singleton repository that returns shared Domain object: ReurConfigurationModel.
    /// </summary>
    [RegisterType(typeof(ICommandModelRepository<ReurConfigurationId>))]
    public class ReurConfigurationModelRepository : ICommandModelRepository<ReurConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<ReurConfigurationId, IDomainCommand<ReurConfigurationId>> _reurConfigurationModel;

        public  ReurConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The lookup always uses ReurConfigurationId.UniqueId, and the explicit cast throws
            // InvalidCastException if the returned model does not implement this command model
            // interface.
            _reurConfigurationModel = (ICommandModel<ReurConfigurationId, IDomainCommand<ReurConfigurationId>>)configurationRepository.GetConfigurationModel(ReurConfigurationId.UniqueId);
        }

        public ICommandModel<ReurConfigurationId, IDomainCommand<ReurConfigurationId>> GetCommandModel(
            ReurConfigurationId aggregateId)
        {
            // The aggregateId argument is ignored, so any id gets the single cached model.
            return _reurConfigurationModel;
        }
    }
}
