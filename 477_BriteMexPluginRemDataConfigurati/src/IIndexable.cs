namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Interface for configuration elements for which object identity is defined as an index.
    /// </summary>
    public interface IIndexable
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; }
    }
}
