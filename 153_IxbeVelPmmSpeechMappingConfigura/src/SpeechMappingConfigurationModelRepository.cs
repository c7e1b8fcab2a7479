/*
 * Supplies the speech-mapping configuration model as the command model for this aggregate type.
 * The constructor fetches the model once from the view-settings configuration repository by the
 * fixed unique id. GetCommandModel then returns that same instance whatever aggregate id it is
 * given.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<SpeechMappingConfigurationId>))]
    public class SpeechMappingConfigurationModelRepository : ICommandModelRepository<SpeechMappingConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<SpeechMappingConfigurationId, IDomainCommand<SpeechMappingConfigurationId>> _configurationModel;

        public SpeechMappingConfigurationModelRepository(
            IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // The explicit cast throws InvalidCastException if the stored model does not implement
            // this command-model interface.
            _configurationModel = (ICommandModel<SpeechMappingConfigurationId, IDomainCommand<SpeechMappingConfigurationId>>)configurationRepository.GetConfigurationModel(
                SpeechMappingConfigurationId.UniqueId);
        }

        public ICommandModel<SpeechMappingConfigurationId, IDomainCommand<SpeechMappingConfigurationId>> GetCommandModel(SpeechMappingConfigurationId aggregateId)
        {
            return _configurationModel;
        }
    }
}
