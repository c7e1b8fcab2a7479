/*
 * Holds one graph point for line layers: frequency on X, intensity on Y, and an optional symbol
 * object that defaults to null.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.BekesyPresentation
{
    public class BekesySymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public BekesySymbol(double frequency, double intensity, object symbol = null)
        {
            X = frequency;
            Y = intensity;
            Symbol = symbol;
        }
    }
}
