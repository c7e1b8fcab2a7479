namespace IxbeVel.Oae.DpPresentation.ViewModel
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    /// Implementation of a symbol on the chart
    /// </summary>
    public class DpSymbol : ISymbol
    {
        /// <inheritdoc cref="NorsaVel.GraphLibrary.Layers.Series.ISymbol.X"/>
        public double X { get; private set; }

        /// <inheritdoc cref="NorsaVel.GraphLibrary.Layers.Series.ISymbol.Y"/>
        public double Y { get; private set; }

        /// <inheritdoc cref="NorsaVel.GraphLibrary.Layers.Series.ISymbol.Symbol"/>
        public object Symbol { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpSymbol"/> class.
        /// </summary>
        /// <param name="frequency">The frequency</param>
        /// <param name="intensity">The intensity</param>
        /// <param name="symbolVm">The XAML or EmfSymbolViewModel</param>
        public DpSymbol(double frequency, double intensity, object symbolVm = null)
        {
            // The chart reads X as frequency and Y as intensity; swapping the arguments would plot
            // points on the wrong axes.
            X = frequency;
            Y = intensity;
            // Symbol may be null, as the historical-measurement path passes null for points of an
            // unselected history.
            Symbol = symbolVm;
        }
    }

}
