/*
 * Immutable point holding X and Y coordinates and an optional symbol object, which is null when
 * not given; all three values are set once in the constructor.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Hit.HitPresentation.ViewModel
{
    public class HitTestSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public HitTestSymbol(double x, double y, object symbol = null)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
