/*
 * Immutable point-plus-symbol value: the constructor sets X, Y and Symbol, and private setters
 * stop later changes.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.PediatricPresentation.Interface
{
    public class PediatricSymbol : ISymbol
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        /// <summary>
        /// Typed as object, so any value, including null, is accepted unchecked.
        /// </summary>
        public object Symbol { get; private set; }

        public PediatricSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
