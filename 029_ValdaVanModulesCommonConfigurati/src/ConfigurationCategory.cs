using System;

namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// Root of all Configuration Categories
    /// </summary>
    public abstract class ConfigurationCategory
    {
        /// <summary>
        /// The protected constructor lets only derived classes create instances, so each category
        /// is a distinct subclass used as a type marker rather than a value.
        /// </summary>
        protected ConfigurationCategory() {}
    }


    /// <summary>
    /// Type and flags that affect measurements
    /// </summary>
    public sealed class MeasurementSettingsCategory : ConfigurationCategory
    {
        /// <summary>
        /// Sealed with no state: the category is carried by the type, which repositories and models
        /// take as their TCategory argument.
        /// </summary>
        public MeasurementSettingsCategory() { }
    }


    /// <summary>
    /// Settings that affect only the view
    /// </summary>
    public sealed class ViewSettingsCategory : ConfigurationCategory
    {
        public ViewSettingsCategory() { }
        
    }


    /// <summary>
    /// Settings that depend on the physical entity the application runs on
    /// </summary>
    public sealed class MachineDependentConfigurationCategory : ConfigurationCategory
    {
        public MachineDependentConfigurationCategory() { }
    }


    /// <summary>
    /// Settings that depend on the user using the application
    /// (languages, printer settings, etc.)
    /// </summary>
    public sealed class UserSpecificApplicationConfigurationCategory : ConfigurationCategory
    {
        public UserSpecificApplicationConfigurationCategory() { }
    }


    /// <summary>
    /// Settings that the application is constant (they dont depend on the machine or user) 
    /// (Competitors configuration files)
    /// </summary>
    public sealed class CommonApplicationConfigurationCategory : ConfigurationCategory
    {
        public CommonApplicationConfigurationCategory() { }
    }
}
