/*
 * Immutable point with an optional attached object, set once in the constructor, implementing the
 * graph library's ISymbol so a series can place a marker at X and Y.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Pmm.CommonPresentation
{
    public class PmmSymbol : ISymbol
    {
        public PmmSymbol(double x, double y, object symbol = null)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public object Symbol { get; private set; }
    }
}
