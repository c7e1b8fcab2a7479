/*
 * Holds a fixed X/Y position and an arbitrary symbol object for the graph library's ISymbol
 * interface; all three values are set only by the constructor.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TinnitusPresentation.TinnitusSymbols
{
    public class DateSymbol : ISymbol
    {
        public double X { get; private set; }

        public double Y { get; private set; }

        public object Symbol { get; private set; }

        public DateSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
