/*
 * Holds one graph point: X and Y coordinates, an optional symbol view model and an optional
 * appearance. The graph uses coordinate-only instances for line endpoints and full instances for
 * ear symbols.
 */
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph
{
    public class AblbSymbol : ISymbol
    {
        /// <summary>
        /// This overload chains to the full constructor with no appearance.
        /// </summary>
        public AblbSymbol(double x, double y, object symbolVm = null)
            : this(x, y, symbolVm, null)
        {
            
        }

        public AblbSymbol(double x, double y, object symbolVm, SymbolAppearance appearance)
        {
            X = x;
            Y = y;
            Symbol = symbolVm;
            Appearance = appearance;
        }        

        public double X { get; private set; }
        public double Y { get; private set; }

        public object Symbol { get; private set; }

        public SymbolAppearance Appearance { get; private set; }
    }
}
