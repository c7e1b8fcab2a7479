using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// A point of an immittance curve or line on a graph (time or pressure against admittance,
    /// deflection or pressure), with an optional symbol drawn at it (a text or marker).
    /// </summary>
    public class ImmittanceShapeSymbol : ISymbol
    {
        public ImmittanceShapeSymbol(double x, double y)
            : this(x, y, null)
        {
        }

        public ImmittanceShapeSymbol(double x, double y, object symbol)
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
