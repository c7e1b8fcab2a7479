/*
 * Read-only collection of symbol points, counted and indexed.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface ISymbolPoints
    {
        int Count { get; }

        ISymbolPoint this[int index] { get; }
    }
}
