/*
 * Hands out the noise-reduction command model to callers that ask by aggregate id. At construction
 * it fetches the configuration model stored under the fixed unique id from the view-settings
 * configuration repository and keeps it only if it implements the generic command model interface.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel
{
    [RegisterType(typeof(ICommandModelRepository<NoiseReductionConfigurationId>))]
    public class NoiseReductionConfigurationModelRepository : ICommandModelRepository<NoiseReductionConfigurationId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Stays null when the fetched model is null or of another type.
        /// </summary>
        private readonly ICommandModel<NoiseReductionConfigurationId, IDomainCommand<NoiseReductionConfigurationId>> _noiseReductionCfgModel;

        public NoiseReductionConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> cfgRepository)
        {
            var cfgModel = cfgRepository.GetConfigurationModel(NoiseReductionConfigurationId.UniqueId) as ICommandModel<NoiseReductionConfigurationId, IDomainCommand<NoiseReductionConfigurationId>>;
            if (cfgModel != null)
            {
                _noiseReductionCfgModel = cfgModel;
            }
        }

        /// <summary>
        /// The aggregate id is ignored; every call returns the same stored model, which may be
        /// null.
        /// </summary>
        public ICommandModel<NoiseReductionConfigurationId, IDomainCommand<NoiseReductionConfigurationId>> GetCommandModel(NoiseReductionConfigurationId aggregateId)
        {
            return _noiseReductionCfgModel;
        }
    }
}
