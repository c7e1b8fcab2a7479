/*
 * Declares a lookup that turns a point, given by frequency, intensity and ear, into a drawable
 * symbol or its appearance, plus an abstract class that implements both lookups by returning null.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.AblbPresentation.Interface
{
    public interface IAblbSymbolProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Symbol height and width apply only here; the appearance query below takes the same point
        /// and flag but no size.
        /// </summary>
        ISymbol GetSymbol(double frequency, double intensity, Ear ear, double symbolHeight, double symbolWidth,
            bool preferWyswyg);

        SymbolAppearance GetSymbolAppearance(double frequency, double intensity, Ear ear, bool preferWyswyg);
    }

    /// <summary>
    /// Both members are implemented explicitly, so they are reachable only through the interface.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class IAblbSymbolProviderContract : IAblbSymbolProvider
    {
        ISymbol IAblbSymbolProvider.GetSymbol(double frequency, double intensity, Ear ear, double symbolHeight, double symbolWidth,
            bool preferWyswyg)
        {
            return null;
        }

        SymbolAppearance IAblbSymbolProvider.GetSymbolAppearance(double frequency, double intensity, Ear ear, bool preferWyswyg)
        {
            return null;
        }
    }
}
