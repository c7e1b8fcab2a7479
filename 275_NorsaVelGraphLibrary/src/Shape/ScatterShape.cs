using System.Windows;
using NorsaVel.GraphLibrary.Layers.Series;

namespace NorsaVel.GraphLibrary.Shape
{
    using System.Collections.Generic;

    /// <summary>
    /// Scatter shape used for monochrome scatter plots.
    /// </summary>
    public class ScatterShape : Shape, ISerie
    {
        /// <summary>
        /// Scaling factorial default is 35.
        /// </summary>
        protected short defaultAspect = 35;

        /// <summary>
        /// Gets or sets the size of the symbol.
        /// </summary>
        /// <value>
        /// The size of the symbol.
        /// </value>
        public double SymbolSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the symbol size scales with the view range.
        /// </summary>
        /// <value>
        /// <c>true</c> if the symbol size is scaled; otherwise, <c>false</c>.
        /// </value>
        public bool IsScalable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to apply a text offset.
        /// </summary>
        /// <value>
        ///   <c>true</c> if symbols are converted when a position is set; otherwise, <c>false</c>.
        /// </value>
        public bool UseCenterConversion
        {
            get { return GetValue<bool>("UseCenterConversion"); }
            set { SetValue("UseCenterConversion", value); }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text.
        /// </summary>
        /// <value>
        /// The vertical alignment.
        /// </value>
        public VerticalAlignment VerticalAlignment
        {
            get { return GetValue<VerticalAlignment>("VerticalAlignment"); }
            set { SetValue("VerticalAlignment", value); }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the text.
        /// </summary>
        /// <value>
        /// The horizontal alignment.
        /// </value>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return GetValue<HorizontalAlignment>("HorizontalAlignment"); }
            set { SetValue("HorizontalAlignment", value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScatterShape"/> class.
        /// </summary>
        public ScatterShape()
        {
            this.SymbolSize = 20;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.IsScalable = false;
        }

        /// <summary>
        /// Resets the points.
        /// </summary>
        protected override void ResetPoints()
        {
            var gsps = new List<GraphSymbolPoint>();
            if (this.Symbols != null)
            {
                foreach (ISymbol item in this.Symbols)
                {
                    double viewx = this.XConverter.ConvertToView(item.X);
                    double viewy = this.YConverter.ConvertToView(item.Y);

                    var graphSymbolPoint = new GraphSymbolPoint(viewx, viewy, item);
                    // When scaling is on, the size follows the sum of the view ranges. For
                    // example, ranges of 700 and 350 with the default aspect of 35 give a size of
                    // 30. When scaling is off, the fixed SymbolSize is used.
                    graphSymbolPoint.SymbolSize = this.IsScalable
                        ? (this.XConverter.ViewRange + this.YConverter.ViewRange) / this.defaultAspect
                        : this.SymbolSize;
                    gsps.Add(graphSymbolPoint);
                }
            }

            // The whole list is replaced rather than changed in place, so one change notification
            // refreshes the bound view.
            this.Points = gsps;
        }

        /// <summary>
        /// Sets the center conversion.
        /// </summary>
        /// <param name="value">the boolean value to set the shape to when using center conversion.</param>
        public void SetCenterConversion(bool value)
        {
            this.UseCenterConversion = value;
        }

        /// <summary>
        /// Sets the scaling factor.
        /// </summary>
        /// <param name="newFactor">The new factor.</param>
        public void SetScalingFactor(short newFactor)
        {
            // A factor of 0 makes the scalable size divide by zero, which for doubles gives
            // infinity, or NaN when both view ranges are 0.
            this.defaultAspect = newFactor;
        }
    }
}
