/*
 * An immutable ISymbol that holds a graph position and an arbitrary symbol object. All three
 * values are fixed in the constructor.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols
{
    public class LoudnessSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public LoudnessSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
