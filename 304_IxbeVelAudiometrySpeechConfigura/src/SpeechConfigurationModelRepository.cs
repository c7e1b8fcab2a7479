/*
 * Serves the speech configuration command model to the command pipeline as a global singleton; it
 * fetches the model once from the view settings configuration repository and hands out that same
 * instance.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SpeechConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<SpeechConfigurationId>))]
    public class SpeechConfigurationModelRepository : ICommandModelRepository<SpeechConfigurationId>, IGlobalSingletonDependency
    {
        private ICommandModel<SpeechConfigurationId, IDomainCommand<SpeechConfigurationId>> _speechConfigurationModel;

        public SpeechConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // Looked up under SpeechConfigurationId.UniqueId; the cast throws InvalidCastException
            // if the stored model lacks this command interface.
            _speechConfigurationModel = (ICommandModel<SpeechConfigurationId, IDomainCommand<SpeechConfigurationId>>)configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId);
        }

        /// <summary>
        /// The aggregate id is ignored, so every id gets the one cached model.
        /// </summary>
        public ICommandModel<SpeechConfigurationId, IDomainCommand<SpeechConfigurationId>> GetCommandModel(SpeechConfigurationId aggregateId)
        {
            return _speechConfigurationModel;
        }
    }
}
