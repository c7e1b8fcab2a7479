/*
 * Implements both provider lookups explicitly, so they can be reached only through an
 * IEmfSymbolProvider reference, and each one returns null.
 */
using System.Reflection;

namespace ValdaVan.Modules.Common.EmfSymbols.Interface
{
    internal abstract class IEmfSymbolProviderContract : IEmfSymbolProvider
    {
        IEmfSymbolVM IEmfSymbolProvider.GetEmfSymbolVM(string symbolId) { return null; }
        IEmfSymbolVM IEmfSymbolProvider.GetEmfSymbolVM(Assembly assembly, string symbolResourcePath) { return null; }
    }
}
