using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Pmm.NoiseReductionPresentation
{
    /// <summary>
    /// One graph point: X is frequency, Y is intensity, and Symbol is the view model drawn at that
    /// point. Line points are built without a symbol.
    /// </summary>
    internal class NoiseReductionSymbol : ISymbol
    {
        public double X { get; private set; }

        public double Y { get; private set; }

        public object Symbol { get; private set; }

        public NoiseReductionSymbol(double frequency, double intensity, object symbolVm = null)
        {
            this.X = frequency;
            this.Y = intensity;
            this.Symbol = symbolVm;
        }
    }
}
