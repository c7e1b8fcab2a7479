using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    ///     Provides a xaml symbol matching the given symbol file name.
    /// </summary>
    public interface IXamlSymbolProvider : IDependency
    {
        /// <summary>
        ///     Gets the symbol view model. Use this method to get the symbol view model. This might be
        ///     compared with a factory method.
        /// </summary>
        /// <param name="symbolFileName">The name of the xaml file in the Symbols project.</param>
        /// <param name="symbolColor">The color of the symbol.</param>
        /// <returns>An <see cref="IXamlSymbolViewModel" /> which holds the <see cref="SymbolBase" />.</returns>
        IXamlSymbolViewModel GetSymbol(string symbolFileName, Brush symbolColor);
    }

    /// <summary>
    ///     Provides a xaml Symbol plus useful information.
    /// </summary>
    public interface IXamlSymbolViewModel
    {
        /// <summary>
        ///     Gets or sets the height of the symbol.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        ///     Gets or sets the width of the symbol.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        ///     Gets the symbol content stored in a <see cref="SymbolBase" />.
        /// </summary>
        SymbolBase Content { get; }
    }
}
