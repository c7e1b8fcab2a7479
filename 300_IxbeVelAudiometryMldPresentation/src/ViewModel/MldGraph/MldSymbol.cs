/*
 * Holds one graph symbol placed at an X and Y position, together with the symbol view model to
 * draw there. All three values are set only by the constructor.
 */
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using IxbeVel.Audiometry.MldPresentation.Interface;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    public class MldSymbol : ISymbol
    {
        public double X {get; private set;}

        public double Y { get; private set; }

        public object Symbol { get; private set; }


        public MldSymbol(double x, double y, object symbolVm)
        {
            X = x;
            Y = y;
            Symbol = symbolVm;
        }
    }
}
