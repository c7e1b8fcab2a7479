/*
 * Holds one graph point, with the frequency as X and the intensity as Y, plus an optional symbol
 * view model exposed as Symbol.
 */
namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    using NorsaVel.GraphLibrary.Layers.Series;
    using ValdaVan.Modules.Common.EmfSymbols.Interface;

    public class TeOaeSymbol : ISymbol
    {
        public double X { get; private set; }

        public double Y { get; private set; }

        public object Symbol { get; private set; }

        /// <summary>
        /// Symbol stays null when no view model is passed.
        /// </summary>
        public TeOaeSymbol(double frequency, double intensity, IEmfSymbolVM symbolVm = null)
        {
            X = frequency;
            Y = intensity;
            Symbol = symbolVm;
        }
    }
}
