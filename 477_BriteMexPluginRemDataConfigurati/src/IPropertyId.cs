namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Property Id for configuration elements.
    /// </summary>
    /// <typeparam name="T">Type of the identifier enumerator.</typeparam>
    public interface IPropertyId<T>
    {
        /// <summary>
        /// Gets the property Id.
        /// </summary>
        T Id { get; }
    }
}
