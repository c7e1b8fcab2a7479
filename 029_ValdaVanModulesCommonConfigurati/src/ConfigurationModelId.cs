using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;



namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// Every configuration model must have a unique identifier.
    /// This is the polymorhpic root of all the different ID types 
    /// for different configurations (for example, A UserSpecificApplicationConfigurationId)
    /// </summary>
    public abstract class ConfigurationModelId : AggregateId
    {
        /// <summary>
        /// The category is stored as given and is not checked for null or matched against the
        /// derived ID's intended category.
        /// </summary>
        public ConfigurationModelId(Guid id, ConfigurationCategory category)
            :base(id)
        {
            this.Category = category;
        }

        /// <summary>
        /// The private setter fixes the category at construction, so an ID keeps the same category
        /// for its whole lifetime.
        /// </summary>
        public ConfigurationCategory Category { get; private set; }

    }
}
