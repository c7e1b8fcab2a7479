using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.MinorTestsPresentation
{
    [ExcludeFromCodeCoverage]
    internal abstract class IWeberSymbolProviderContract : IWeberSymbolProvider
    {
        event System.EventHandler IWeberSymbolProvider.SymbolsUpdated
        {
            add { }
            remove { }
        }

        string IWeberSymbolProvider.GetSymbol(WeberType weber)
        {
            return null;
        }
    }
}
