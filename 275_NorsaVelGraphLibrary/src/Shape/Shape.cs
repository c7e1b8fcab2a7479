using NorsaVel.GraphLibrary.Converters;
using NorsaVel.GraphLibrary.Layers.Series;

namespace NorsaVel.GraphLibrary.Shape
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// The abstract shape class for scatter and line plots.
    /// </summary>
    /// <seealso cref="NorsaVel.WpfMvvm.ViewModelBase" />
    /// <seealso cref="NorsaVel.GraphLibrary.Layers.Series.ISerie" />
    public abstract class Shape : NorsaVel.WpfMvvm.ViewModelBase, ISerie, IGraphLayer
    {
        /// <summary>
        /// The symbols.
        /// </summary>
        protected IList<ISymbol> Symbols;

        /// <summary>
        /// The x converter.
        /// </summary>
        protected IGraphViewConverter XConverter;

        /// <summary>
        /// The y converter.
        /// </summary>
        protected IGraphViewConverter YConverter;
        
        /// <summary>
        /// Gets the symbols that are part of this shape.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        public List<GraphSymbolPoint> Points
        {
            get { return GetValue<List<GraphSymbolPoint>>("Points"); }
            protected set { SetValue("Points", value); }
        }
        
        /// <summary>
        /// Gets a value indicating whether this shape is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this shape is visible; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsVisibleShape
        {
            get { return true; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the x axis uses a percentage converter.
        /// </summary>
        /// <value>
        /// <c>true</c> if x axis uses a percentage converter; otherwise, <c>false</c>.
        /// </value>
        public bool XAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the y axis uses a percentage converter.
        /// </summary>
        /// <value>
        /// <c>true</c> if y axis uses a percentage converter; otherwise, <c>false</c>.
        /// </value>
        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape"/> class.
        /// </summary>
        protected Shape()
        {
            // Symbols stays null until SetSymbols is called, and every ResetPoints override checks
            // for this null.
            this.Symbols = null;
            this.XConverter = new NoConverter();
            this.YConverter = new NoConverter();
        }

        /// <summary>
        /// Sets the symbols to this shape.
        /// </summary>
        /// <param name="symbols">The symbols.</param>
        public void SetSymbols(IEnumerable<ISymbol> symbols)
        {
            // The sequence is copied so that later changes to the caller's sequence do not change
            // the shape. A null argument throws here.
            this.Symbols = symbols.ToList();
            this.ResetPoints();
        }

        /// <summary>
        /// Updates the converters for the x and y axis.
        /// </summary>
        /// <param name="xConverter">The x converter.</param>
        /// <param name="yConverter">The y converter.</param>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            // Both converters are replaced before ResetPoints runs, so the points are always
            // rebuilt against the pair together.
            this.XConverter = xConverter;
            this.YConverter = yConverter;
            this.ResetPoints();
        }

        /// <summary>
        /// Resets the points.
        /// </summary>
        protected abstract void ResetPoints();
    }
}
