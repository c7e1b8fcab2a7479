using ValdaVan.Modules.Common.EmfSymbols;

namespace ValdaVan.Modules.Common.EmfSymbols.Interface.Test
{
    /// <summary>
    /// The symbol provider the test resolvers (DiResolverStub, LazyStub) hand out: the real
    /// EmfSymbolProvider, without the DI container's registration.
    /// </summary>
    public class EmfSymbolProviderStub : EmfSymbolProvider
    {
    }
}
