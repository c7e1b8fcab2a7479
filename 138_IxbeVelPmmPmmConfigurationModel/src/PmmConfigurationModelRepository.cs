using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Pmm.PmmConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<PmmConfigurationId>))]
    public class PmmConfigurationModelRepository:ICommandModelRepository<PmmConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<PmmConfigurationId, IDomainCommand<PmmConfigurationId>> _pmmConfigurationModel;
        

        public PmmConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The model is fetched once at construction and cast; if the model returned
            // does not implement this command model interface, construction fails with an invalid
            // cast.
            _pmmConfigurationModel = (ICommandModel<PmmConfigurationId, IDomainCommand<PmmConfigurationId>>) configurationRepository.GetConfigurationModel(PmmConfigurationId.UniqueId);
        }   
        /// <summary>
        /// The aggregate id is ignored: every request gets the one shared configuration model.
        /// </summary>
        public ICommandModel<PmmConfigurationId, IDomainCommand<PmmConfigurationId>> GetCommandModel(PmmConfigurationId aggregateId)
        {
            return _pmmConfigurationModel;
        }
    }
}
