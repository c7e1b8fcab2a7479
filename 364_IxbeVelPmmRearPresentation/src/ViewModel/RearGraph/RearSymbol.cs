namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    /// Graph point for one frequency, where the bound symbol view model replaces a plain marker.
    /// All values are fixed once the constructor has run. Line points are built without a symbol.
    /// </summary>
    public class RearSymbol : ISymbol
    {
        public RearSymbol(double frequency, double intensity, object symbolVm = null)
        {
            this.X = frequency;
            this.Y = intensity;
            this.Symbol = symbolVm;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public object Symbol { get; private set; }       
    }
}
