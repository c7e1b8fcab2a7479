/*
 * Abstract class implementing IXamlSymbolProvider and IDependency whose GetSymbol ignores its
 * arguments and returns null.
 */
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    internal abstract class IXamlSymbolProviderContract : IXamlSymbolProvider, IDependency
    {
        public IXamlSymbolViewModel GetSymbol(string symbolFileName, Brush symbolColor)
        {
            return null;
        }
    }
}
