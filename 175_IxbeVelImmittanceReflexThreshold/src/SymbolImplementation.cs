/*
 * Graph symbol that pairs an EMF symbol view model with a position: X is the stimulus frequency
 * and Y the intensity, both NaN when the provider hides the point.
 */
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Immittance.ReflexThresholdSymbolProvider
{
    public class SymbolImplementation : ISymbol
    {
        public SymbolImplementation(double frequency, double intensity, object symbolVM)
        {
            X = frequency;
            Y = intensity;
            Symbol = symbolVM;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public object Symbol { get; private set; }
        public DashStyle DashStyle { get; private set; }
    }
}
