using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A chart point together with the symbol drawn at it.
    /// </summary>
    public interface ISymbolPoint : IVsmTonePoint
    {
        /// <summary>
        /// The definition which defines how the symbol is defined, se remarks.
        /// </summary>
        string SymbolDefinition { get;}
    }
}
