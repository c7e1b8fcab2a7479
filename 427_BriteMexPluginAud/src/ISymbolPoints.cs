namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Read-only, indexed collection of symbol points; valid indices run from 0 to Count - 1.
    /// </summary>
    public interface ISymbolPoints
    {
        /// <summary>
        /// The amount of symbols
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get specific symbol point
        /// </summary>
        ISymbolPoint this[int index] { get; }
    }
}
