using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;



namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// A repository contains IConfigurationModels of a specific Configuration category
    /// </summary>
    public interface IConfigurationRepository<TCategory> : IGlobalSingletonDependency
        where TCategory : ConfigurationCategory
    {
        /// <summary>
        /// Same lookup as the two-argument overload, without saying whether the model is
        /// initialized on return.
        /// </summary>
        IConfiguration<TCategory> GetConfiguration(ConfigurationModelId modelId);

        /// <summary>
        /// Depending on the second parameter, initialization of the model is done right,
        /// or some kind of asynchronous operation must proceed it. 
        /// This second option is of special importance: sometimes, just the configuration 
        /// if required, and having to wait for the model to initialize itself is counterproductive.
        /// </summary>
        /// <param name="modelId">Id that will target the desired configuration.</param>
        /// <param name="immediatelyInitialized">whether the underlying model must be initialized when returning (true), or can be retrieved frefore initialization (false).</param>
        IConfiguration<TCategory> GetConfiguration(ConfigurationModelId modelId, bool immediatelyInitialized);
        /// <summary>
        /// Returns the model that maintains the configuration, rather than the configuration
        /// itself.
        /// </summary>
        IConfigurationModel<TCategory> GetConfigurationModel(ConfigurationModelId modelId);
        /// <summary>
        /// With false, the model may come back before its asynchronous initialization finishes, and
        /// it reports readiness later through InitializationCompletedCommand.
        /// </summary>
        IConfigurationModel<TCategory> GetConfigurationModel(ConfigurationModelId modelId, bool immediatelyInitialized);
    }
}
