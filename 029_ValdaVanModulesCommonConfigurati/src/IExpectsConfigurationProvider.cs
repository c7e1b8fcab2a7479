namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// All the code that uses an IConfigurationProvider
    /// for extracting configuration stuff should implement 
    /// this simple interface.
    /// </summary>
    public interface IExpectsConfigurationProvider
    {
        /// <summary>
        /// True once the implementer has taken its values from an IConfigurationProvider.
        /// </summary>
        bool InitializedFromProvider { get; }
    }
}
