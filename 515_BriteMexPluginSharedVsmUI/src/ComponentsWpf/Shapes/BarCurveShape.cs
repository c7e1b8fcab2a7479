namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.Shapes
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.WpfMvvm;

    /// <summary>
    /// Series drawn as pairs of symbols: each pair becomes a pin or a bar that stands on the
    /// baseline at YAxisMin.
    /// </summary>
    public class BarCurveShape : ViewModelBase, ISerie
    {
        private IList<ISymbol> Symbols;
        private IGraphViewConverter XConverter;
        private IGraphViewConverter YConverter;

        private readonly bool _isPinCurve;

        public bool IsVisibleShape => true;

        public bool XAxisUsePercentageConverter { get; set; }

        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        ///     Symbol's level should be a relative number (DSP units) in Y axis physical units.
        /// </summary>
        public double YAxisMin { get; set; }

        public bool IsPinCurve
        {
            get { return _isPinCurve; }
        }

        /// <summary>
        ///     Data of the line, as WPF geometry object.
        /// </summary>
        public Geometry LineData
        {
            get { return GetValue<Geometry>(nameof(LineData)); }
            protected set { SetValue(nameof(LineData), value); }
        }

        /// <summary>
        ///     Gets the RenderMode as Aliased. (sharp pixel rendering, no anti-aliasing)
        /// </summary>
        /// <value><c>true</c> if RenderMode will render in Aliased mode; Otherwise, <c>false</c>.</value>
        public bool AliasedRenderMode
        {
            get { return GetValue<bool>(nameof(AliasedRenderMode)); }
            protected set { SetValue(nameof(AliasedRenderMode), value); }
        }

        /// <summary>
        ///     Brush used to draw the line.
        /// </summary>
        public Brush LineBrush
        {
            get { return GetValue<Brush>(nameof(LineBrush)); }
            private set
            {
                if (SetValue(nameof(LineBrush), value))
                {
                    LineBrush.Freeze();
                }
            }
        }

        /// <summary>
        ///     Gets the shape fill color.
        /// </summary>
        /// <value>The shape fill color.</value>
        public Brush ShapeFillColor
        {
            get { return GetValue<Brush>(nameof(ShapeFillColor)); }
            private set
            {
                if (SetValue(nameof(ShapeFillColor), value))
                {
                    ShapeFillColor?.Freeze();
                }
            }
        }

        /// <summary>
        ///     Thickness of the line.
        /// </summary>
        public double LineThickness
        {
            get { return GetValue<double>(nameof(LineThickness)); }
            private set { SetValue(nameof(LineThickness), value); }
        }

        /// <summary>
        ///     Gets the brush used to paint the background.
        /// </summary>
        /// <value>The brush of the background.</value>
        public Brush BackgroundBrush
        {
            get { return GetValue<Brush>(nameof(BackgroundBrush)); }
            private set
            {
                if (SetValue(nameof(BackgroundBrush), value))
                {
                    BackgroundBrush.Freeze();
                }
            }
        }

        /// <summary>
        ///     Gets the points.
        /// </summary>
        /// <value>The points.</value>
        public List<GraphSymbolPoint> Points { get; set; }

        /// <summary>
        ///     Constructor, sets whether the curve is drawn as pins or as bars.
        /// </summary>
        public BarCurveShape(bool isPinCurve)
        {
            _isPinCurve = isPinCurve;
        }


        /// <summary>
        /// The symbols are copied into a new list, so later changes to the caller's sequence are
        /// not drawn until SetLine is called again.
        /// </summary>
        public void SetLine(IEnumerable<ISymbol> symbols, double yAxisMin)
        {
            Symbols = new List<ISymbol>(symbols);
            YAxisMin = yAxisMin;
            ResetPoints();
        }


        /// <summary>
        ///     Sets the render mode to Aliased by switching between sharp pixelated rendering
        ///     with no anti-aliasing and vector anti-aliased rendering.
        /// </summary>
        /// <param name="isAliased">if set to <c>true</c> set render mode as Aliased (via pixel snap).</param>
        public void SetAliasedRenderMode(bool isAliased)
        {
            AliasedRenderMode = isAliased;
        }


        public void SetFormatting(Brush lineColor, double lineThickness, Brush shapeFillColor)
        {
            LineBrush = lineColor;
            LineThickness = lineThickness;
            ShapeFillColor = shapeFillColor;
        }


        /// <summary>
        /// Without symbols the geometry becomes empty. Before UpdateConverters has been called, any
        /// symbols throw because the converters are still null.
        /// </summary>
        public void ResetPoints()
        {
            var barPoints = new List<Point>();
            if(Symbols != null)
            {
                barPoints = GetSymbolPoints(Symbols);
            }
            
            LineData = BuildLineGeometryPath(barPoints);
        }


        public List<Point> GetSymbolPoints(IEnumerable<ISymbol> symbols)
        {
            var points = new List<Point>();

            foreach (var symbol in symbols)
            {
                var x = XConverter.ConvertToView(symbol.X);
                // Symbol levels are stored in tenths, so a Y of 650 is placed at 65.0 on the axis.
                var y = YConverter.ConvertToView(symbol.Y / 10.0);
                points.Add(new Point(x, y));
            }

            return points;
        }


        private Geometry BuildLineGeometryPath(List<Point> linePoints)
        {
            if (linePoints == null || linePoints.Count == 0)
            {
                return Geometry.Empty;
            }

            // Fewer than two points draw nothing, because both builders read points in pairs.
            if (IsPinCurve)
            {
                return BuildPinLineGeometryPath(linePoints);
            }

            return BuildBarLineGeometryPath(linePoints);
        }


        private StreamGeometry BuildPinLineGeometryPath(IList<Point> linePoints)
        {
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                // Points are taken two at a time; with an odd count the last point is ignored.
                // Only the first point's X and the second point's Y are used, so six points draw
                // three pins.
                for (int i = 0; i < linePoints.Count - 1; i += 2)
                {
                    ctx.BeginFigure(new Point(linePoints[i].X, YConverter.ConvertToView(YAxisMin)), true, false);
                    ctx.LineTo(new Point(linePoints[i].X, linePoints[i + 1].Y), true, false);
                }

                ctx.Close();
            }
            return geometry;
        }


        private StreamGeometry BuildBarLineGeometryPath(List<Point> linePoints)
        {
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                // Each pair forms an open bar: up from the baseline at the first X, across at the
                // second point's level, and down to the baseline at the second X.
                for (int i = 0; i < linePoints.Count - 1; i += 2)
                {
                    ctx.BeginFigure(new Point(linePoints[i].X, YConverter.ConvertToView(YAxisMin)), true, false);
                    var p1 = new Point(linePoints[i].X, linePoints[i + 1].Y);
                    var p2 = new Point(linePoints[i + 1].X, linePoints[i + 1].Y);
                    var p3 = new Point(linePoints[i + 1].X, YConverter.ConvertToView(YAxisMin));
                    ctx.PolyLineTo(new List<Point> {p1, p2, p3}, true, false);
                }
                ctx.Close();
            }
            return geometry;
        }


        /// <summary>
        /// Changing the axes moves every view coordinate, so the geometry is rebuilt at once.
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            XConverter = xConverter;
            YConverter = yConverter;

            ResetPoints();
        }

    }
}
