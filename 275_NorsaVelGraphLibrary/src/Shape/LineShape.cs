using System;
using NorsaVel.GraphLibrary.Converters;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.WpfHelpers;

namespace NorsaVel.GraphLibrary.Shape
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// a shape of Poly lines representing lines in a line drawing.
    /// </summary>
    /// <seealso cref="NorsaVel.GraphLibrary.Shape.Shape" />
    public class LineShape : Shape
    {
        private CurveTypes _curveType;

        /// <summary>
        /// Gets the type of the curve.
        /// </summary>
        /// <value>
        /// The type of the curve.
        /// </value>
        public CurveTypes CurveType
        {
            get { return this._curveType; }
        }
        
        /// <summary>
        /// Gets the data geometry used to draw the line
        /// </summary>
        /// <value>The normal line data as displayed on the screen.</value>
        public Geometry LineData
        {
            get { return GetValue<Geometry>("LineData"); }
            protected set { SetValue("LineData", value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is aliased render mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is aliased render mode; otherwise, <c>false</c>.
        /// </value>
        public bool AliasedRenderMode
        {
            get { return GetValue<bool>("AliasedRenderMode"); }
            protected set { SetValue("AliasedRenderMode", value); } 
        }

        /// <summary>
        /// Gets the brush used to draw the lines.
        /// </summary>
        /// <value>
        /// The line brush.
        /// </value>
        public Brush LineBrush
        {
            get { return GetValue<Brush>("LineBrush"); }
            private set
            {
                bool changed = SetValue("LineBrush", value);
                if (changed)
                {
                    this.LineBrush.Freeze();
                }
            }
        }

        /// <summary>
        /// Gets the thickness of the line.
        /// </summary>
        /// <value>
        /// The line thickness.
        /// </value>
        public double LineThickness
        {
            get { return GetValue<double>("LineThickness"); }
            private set { SetValue("LineThickness", value); }
        }

        /// <summary>
        /// Gets the line dash array.
        /// </summary>
        /// <value>
        /// The line dash array.
        /// </value>
        public DoubleCollection LineDashArray
        {
            get { return GetValue<DoubleCollection>("LineDashArray"); }
            private set { SetValue("LineDashArray", value); }
        }
        
        /// <summary>
        /// Gets the size of the symbol.
        /// </summary>
        /// <value>
        /// The size of the symbol.
        /// </value>
        public double SymbolSize
        {
            get { return GetValue<double>("SymbolSize"); }
            private set { SetValue("SymbolSize", value); }
        }

        /// <summary>
        /// Allows the opacity of the area below the line to be set
        /// </summary>
        /// <value>
        /// The opacity.
        /// </value>
        public double Opacity
        {
            get { return GetValue<double>("Opacity"); }
            set { SetValue("Opacity", value); }
        }

        /// <summary>
        /// Gets the brush used to fill the polygon.
        /// </summary>
        /// <value>
        /// The background brush.
        /// </value>
        public Brush BackgroundBrush
        {
            get { return GetValue<Brush>("BackgroundBrush"); }
            private set
            {
                bool changed = SetValue("BackgroundBrush", value);
                if (changed && value != null)
                {
                    this.BackgroundBrush.Freeze();
                }
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LineShape"/> class.
        /// </summary>
        public LineShape()
            : this(CurveTypes.Normal)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineShape"/> class.
        /// </summary>
        /// <param name="curveType">Type of the curve.</param>
        public LineShape(CurveTypes curveType)
        {
            this._curveType = curveType;
            this.Opacity = 1;
            // The base constructor has already set these converters. Setting them again here keeps
            // the line usable before UpdateConverters is called.
            this.XConverter = new NoConverter();
            this.YConverter = new NoConverter();
            // SetFormatting runs last so that LineBrush is frozen through its setter and the
            // default formatting is black, thickness 1, symbol size 1.
            this.SetFormatting(Brushes.Black, 1, 1);
        }

        /// <summary>
        /// Creates the Geometry path used to draw the line
        /// </summary>
        /// <param name="linePoints">The line points.</param>
        /// <returns>a poly line geometry</returns>
        public virtual Geometry BuildLineGeometryPath(List<Point> linePoints)
        {
            if (linePoints == null || linePoints.Count == 0)
            {
                // Geometry.Empty is returned for no points, because BeginFigure needs a first
                // point.
                return Geometry.Empty;
            }

            // Step curves are drawn as straight segments here, because GetStepSymbolPoints has
            // already produced the horizontal pairs.
            if (this._curveType == CurveTypes.Normal || this._curveType == CurveTypes.Step)
            {
                return BuildNormalLineGeometryPath(linePoints);
            }

            if (this._curveType == CurveTypes.Smooth)
            {
                return this.BuildSmoothLineGeometryPath(linePoints);
            }

            // Any curve type added later must get a branch here and also in ResetPoints, or it
            // will throw.
            throw new NotSupportedException(string.Format("CurveType {0} is not supported.", this._curveType));
        }

        /// <summary>
        /// Sets a list of symbols.
        /// </summary>
        /// <param name="symbols">The symbols to be drawn on the line. This method accepts an Enumerable object
        /// rather than a list to improve performance.</param>
        public void SetLine(IEnumerable<ISymbol> symbols)
        {
            this.SetSymbols(symbols);
        }

        /// <summary>
        /// If an aliased mode should be used to render, this option should be set to true. By default Aliased is not set.
        /// </summary>
        /// <param name="isAliased">true if the data should be aliased otherwise false.</param>
        public void SetAliasedRenderMode(bool isAliased)
        {
            this.AliasedRenderMode = isAliased;
        }

        /// <summary>
        /// Sets the formatting for non polygon lines and chart elements
        /// </summary>
        /// <param name="lineColor">Color of the line.</param>
        /// <param name="lineThickness">The line thickness.</param>
        /// <param name="symbolSize">Size of the symbol.</param>
        /// <param name="lineDashArray">The line dash array.</param>
        public void SetFormatting(Brush lineColor, double lineThickness, double symbolSize = 0, DoubleCollection lineDashArray = null)
        {
            this.SymbolSize = symbolSize;
            this.LineBrush = lineColor;
            this.LineThickness = lineThickness;
            this.LineDashArray = lineDashArray;
        }

        /// <summary>
        /// Sets the formatting for polygon lines and chart elements
        /// </summary>
        /// <param name="borderBrush">The border color.</param>
        /// <param name="borderThickness">The border thickness.</param>
        /// <param name="symbolSize">Size of the symbol.</param>
        /// <param name="polygonBackground">The polygon background.</param>
        /// <param name="lineDashArray">The line dash array.</param>
        public void SetFormatting(Brush borderBrush, double borderThickness, double symbolSize, Brush polygonBackground,
            DoubleCollection lineDashArray = null)
        {
            this.SymbolSize = symbolSize;
            this.LineBrush = borderBrush;
            this.LineThickness = borderThickness;
            this.BackgroundBrush = polygonBackground;
            this.LineDashArray = lineDashArray;
        }

        /// <summary>
        /// Resets the points.
        /// </summary>
        protected override void ResetPoints()
        {
            var linePoints = new List<Point>();
            if (this.Symbols != null)
            {
                if (this._curveType == CurveTypes.Normal || _curveType == CurveTypes.Smooth)
                {
                    linePoints = GetSymbolPoints(this.Symbols);
                }
                else if (_curveType == CurveTypes.Step)
                {
                    // The step points need index access to neighbouring symbols, so the symbols
                    // are passed as a list.
                    linePoints = GetStepSymbolPoints(this.Symbols.ToList());
                }
            }

            this.LineData = BuildLineGeometryPath(linePoints);
            // The geometry is frozen after it is built so it becomes read-only and can be shared
            // with the render thread.
            this.LineData.Freeze();
        }

        private List<Point> GetSymbolPoints(IEnumerable<ISymbol> symbols)
        {
            var gsps = new List<GraphSymbolPoint>();
            var points = new List<Point>();
            foreach (ISymbol item in symbols)
            {
                double viewx = this.XConverter.ConvertToView(item.X);
                double viewy = this.YConverter.ConvertToView(item.Y);

                GraphSymbolPoint gsp = this.CreateExtendedSymbol(item, viewx, viewy);
                gsps.Add(gsp);

                points.Add(new Point(viewx, viewy));
            }

            this.Points = gsps;
            return points;
        }

        /// <summary>
        /// Creates the extended symbol.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="viewX">The view x.</param>
        /// <param name="viewY">The view y.</param>
        /// <returns>A extended symbol.</returns>
        protected GraphSymbolPoint CreateExtendedSymbol(ISymbol item, double viewX, double viewY)
        {
            var symbolExtended = item as ISymbolExtended;
            double size = this.SymbolSize;
            double horOffset = 0;
            double verOffset = 0;

            if (symbolExtended != null)
            {
                // An extended symbol's own size replaces SymbolSize only when it is a positive
                // number that is not NaN.
                if (!double.IsNaN(symbolExtended.Size) && symbolExtended.Size > 0)
                {
                    size = symbolExtended.Size;
                }

                // The vertical offset is measured through the Y converter, using the y value,
                // in the same way as the horizontal one.
                horOffset = double.IsNaN(symbolExtended.HorOffSet) ? 0 : this.GetPixelOffset(item.X, symbolExtended.HorOffSet);
                verOffset = double.IsNaN(symbolExtended.VerOffSet) ? 0 : this.GetVerticalPixelOffset(item.Y, symbolExtended.VerOffSet);
            }

            return new GraphSymbolPoint(viewX, viewY, item, size, horOffset, verOffset);
        }

        private double GetVerticalPixelOffset(double y, double offset)
        {
            if (offset == 0)
            {
                return 0;
            }

            double yTop = y + (y * Math.Abs(offset));
            double result = this.YConverter.ConvertToView(yTop) - this.YConverter.ConvertToView(y);
            return offset < 0 ? result * -1 : result;
        }

        private double GetPixelOffset(double x, double offset)
        {
            if (offset == 0)
            {
                return 0;
            }

            // The offset is a fraction of the value itself. For example, x = 50 and offset = 0.1
            // give xRight = 55, and the offset is the view distance between 50 and 55. If x is 0,
            // the result is always 0.
            double xRight = x + (x * Math.Abs(offset));
            double xViewLeft = this.XConverter.ConvertToView(x);
            double xViewRight = this.XConverter.ConvertToView(xRight);

            double result = xViewRight - xViewLeft;

            // This condition is true only for negative offsets, which flips the sign of the pixel
            // distance.
            if (offset < Math.Abs(offset))
            {
                return result * -1;
            }

            return result;
        }

        private List<Point> GetStepSymbolPoints(List<ISymbol> symbols)
        {
            var gsps = new List<GraphSymbolPoint>();
            var points = new List<Point>();

            for (int i = 0; i < symbols.Count(); i++)
            {
                var item = symbols[i];
                double viewx = this.XConverter.ConvertToView(item.X);
                double viewy = this.YConverter.ConvertToView(item.Y);
                
                double viewxBefore;
                double viewxAfter;
                // The first symbol reaches halfway toward the second one. For example, view x
                // values of 10 and 30 give the span 10 to 20. A single symbol is a single point.
                if (symbols.Count == 1)
                {
                    viewxBefore = viewx;
                    viewxAfter = viewx;
                }
                else if (i == 0)
                {
                    var previousItem = symbols[i + 1];
                    double predecessorViewx = this.XConverter.ConvertToView(previousItem.X);

                    viewxAfter = viewx + ((predecessorViewx - viewx) / 2);
                    viewxBefore = viewx;
                }
                else if (i == Symbols.Count() - 1)
                {
                    var nextItem = symbols[i - 1];
                    double successorViewx = this.XConverter.ConvertToView(nextItem.X);

                    viewxBefore = (viewx - ((viewx - successorViewx) / 2));
                    viewxAfter = viewx;
                }
                else
                {
                    var previousItem = symbols[i - 1];
                    var nextItem = symbols[i + 1];

                    double predecessorViewx = this.XConverter.ConvertToView(previousItem.X);
                    double successorViewx = this.XConverter.ConvertToView(nextItem.X);

                    // A middle symbol covers from halfway to its previous neighbour to halfway to
                    // its next one. For example, 10, 30 and 50 give 20 to 40 for the symbol at 30.
                    viewxBefore = (viewx - ((viewx - predecessorViewx) / 2));
                    viewxAfter = viewx + ((successorViewx - viewx) / 2);
                }

                var left = new Point(viewxBefore, viewy);
                var right = new Point(viewxAfter, viewy);

                var itemLeft = new GraphSymbolPoint(viewxBefore, viewy, item);
                var itemRight = new GraphSymbolPoint(viewxAfter, viewy, item);
                
                // Each symbol adds two points at the same height, so joining consecutive points
                // produces horizontal treads with vertical risers between them.
                gsps.Add(itemLeft);
                gsps.Add(itemRight);

                points.Add(left);
                points.Add(right);
            }

            this.Points = gsps;
            return points;
        }

        private Geometry BuildNormalLineGeometryPath(IList<Point> linePoints)
        {
            var lineGeometry = new StreamGeometry();

            using (StreamGeometryContext ctx = lineGeometry.Open())
            {
                // The figure is filled and open. PolyLineTo repeats the first point, which adds a
                // zero-length segment.
                ctx.BeginFigure(linePoints[0], true, false);
                ctx.PolyLineTo(linePoints, true, true);
                ctx.Close();
            }

            return lineGeometry;
        }

        private Geometry BuildSmoothLineGeometryPath(List<Point> linePoints)
        {
            return InterpolationUtils.CreateStreamGeometryForSmoothLine(linePoints);
        }

        /// <summary>
        /// Sets the type of the curve.
        /// </summary>
        /// <param name="curveType">Type of the curve.</param>
        public void SetCurveType(CurveTypes curveType)
        {
            this._curveType = curveType;
            // SetLine is called again with the stored symbols to rebuild the geometry. If no
            // symbols have been set yet, this passes null and SetSymbols throws.
            this.SetLine(this.Symbols);
        }
    }
}
