namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// The read side of a configuration model of one category; each configuration's own interface
    /// derives from it and adds its settings.
    /// </summary>
    public interface IConfiguration<TCategory> where TCategory : ConfigurationCategory
    {
    }
}
