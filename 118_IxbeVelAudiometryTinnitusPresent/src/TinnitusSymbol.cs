namespace IxbeVel.Audiometry.TinnitusPresentation.Interface
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    /// An SVG element that can be placed on the graph.
    /// </summary>
    public class TinnitusSymbol : ISymbol
    {
        /// <summary>
        /// Gets the x position for the symbol.
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Gets the y position for the symbol.
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Gets the SVG element that must be inserted on the graph.
        /// </summary>
        public object Symbol { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusSymbol"/> class.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        /// <param name="symbol">The symbol.</param>
        public TinnitusSymbol(double x, double y, object symbol)
        {
            // The setters are private, so a symbol's position is fixed at construction; moving it
            // on the graph means creating a new symbol.
            this.X = x;
            this.Y = y;
            // The element is stored as a plain object and is not checked for null here, so the
            // graph code decides how to draw it.
            this.Symbol = symbol;
        }
    }
}
