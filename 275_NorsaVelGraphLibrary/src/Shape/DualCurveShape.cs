/*
 * Builds a filled polygon between a lower and an upper curve of symbols. It exposes the result as
 * a frozen Geometry, together with border and fill formatting, as bindable properties. SetPolygon
 * copies both curves and UpdateConverters replaces the data-to-view converters; each then rebuilds
 * PolygonData through ResetPoints. ResetPoints picks the normal, smooth or step builder from the
 * curve type fixed at construction. Every builder runs along the low curve forward and the high
 * curve backward, so the outline closes on itself. For the normal and step types SetPolygon must
 * come before UpdateConverters, because those builders enumerate the curve lists, which are null
 * until SetPolygon runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Converters;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.WpfHelpers;
using NorsaVel.WpfMvvm;

namespace NorsaVel.GraphLibrary.Shape
{
    public class DualCurveShape : ViewModelBase, ISerie, IGraphLayer
    {
        private CurveTypes _curveType;
        
        private IList<ISymbol> _curveLow;
        private IList<ISymbol> _curveHigh;

        public virtual bool IsVisibleShape { get => true; }
        public List<GraphSymbolPoint> Points { get; set; }
        public bool XAxisUsePercentageConverter { get; set; }
        public bool YAxisUsePercentageConverter { get; set; }

        public Geometry PolygonData { get => GetValue<Geometry>(nameof(PolygonData)); private set => SetValue(nameof(PolygonData), value); }
        /// <summary>
        /// The new brush is frozen only when SetValue reports a change. That freezes the caller's
        /// own instance, and a null brush would fail at Freeze.
        /// </summary>
        public Brush BorderBrush { get => GetValue<Brush>(nameof(BorderBrush)); private set { if (SetValue(nameof(BorderBrush), value)) { BorderBrush.Freeze(); } } }
        public double BorderThickness { get => GetValue<double>(nameof(BorderThickness)); private set => SetValue(nameof(BorderThickness), value); }
        public DoubleCollection LineDashArray { get => GetValue<DoubleCollection>(nameof(LineDashArray)); private set => SetValue(nameof(LineDashArray), value); }
        public Brush BackgroundBrush { get => GetValue<Brush>(nameof(BackgroundBrush)); private set { if (SetValue(nameof(BackgroundBrush), value)) { BackgroundBrush.Freeze(); } } }

        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();

        //performance settings//

        private readonly bool isStroked = true;
        /// <summary>
        /// Both flags go to every PolyLineTo call and to the smooth builder. isStroked makes the
        /// segments take the border stroke.
        /// </summary>
        private readonly bool isSmoothJoin = true;

        public DualCurveShape()
            : this(CurveTypes.Normal)
        {
        }

        public DualCurveShape(CurveTypes curveType)
        {
            _curveType = curveType;
            // The defaults are a black border of thickness 1, a white fill and a solid line, since
            // the dash array is null.
            SetFormatting(Brushes.Black, 1, Brushes.White);
        }

        public void SetFormatting(Brush borderBrush, double borderThickness, Brush polygonBackground,
            DoubleCollection lineDashArray = null)
        {
            BorderBrush = borderBrush;
            BorderThickness = borderThickness;
            BackgroundBrush = polygonBackground;
            LineDashArray = lineDashArray;
        }

        public void SetPolygon(IList<ISymbol> curveLow, IList<ISymbol> curveHigh)
        {
            // ToList copies the lists, so later edits to the caller's lists do not reach the
            // polygon. A null argument makes ToList throw ArgumentNullException.
            _curveLow = curveLow.ToList();
            _curveHigh = curveHigh.ToList();
            ResetPoints();
        }

        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            _xConverter = xConverter;
            _yConverter = yConverter;
            ResetPoints();
        }

        private void ResetPoints()
        {
            Geometry polyGeometry;
            switch (_curveType)
            {
                case CurveTypes.Normal:
                    polyGeometry = BuildNormalPolyGeometry();
                    break;
                case CurveTypes.Smooth:
                    polyGeometry = BuildSmoothPolyGeometry();
                    break;
                case CurveTypes.Step:
                    polyGeometry = BuildStepPolyGeometry();
                    break;
                default:
                    // A CurveTypes value outside the three handled cases stops the rebuild here,
                    // before PolygonData changes.
                    throw new ArgumentOutOfRangeException();
            }
            // Freezing the geometry before publishing it makes it immutable for rendering and
            // binding.
            polyGeometry.Freeze();
            PolygonData = polyGeometry;
        }
        
        private Geometry BuildSmoothPolyGeometry()
        {
            var polygonPointsLow = CalculatePolygonPoints(_curveLow);
            var polygonPointsHigh = CalculatePolygonPoints(_curveHigh);
            // The smooth path needs at least three points on each curve. Null or shorter curves
            // give an empty geometry.
            if (polygonPointsLow == null || polygonPointsHigh == null || polygonPointsLow.Count < 3 ||
                polygonPointsHigh.Count < 3) { return Geometry.Empty; }
            polygonPointsHigh.Reverse(); //Reverse in order to create a closed polygon
            return InterpolationUtils.CreateStreamGeometryForSmoothPolygon(polygonPointsLow, polygonPointsHigh, isStroked, isSmoothJoin);
        }

        private Geometry BuildNormalPolyGeometry()
        {
            var polygonPointsLow = CalculatePolygonPoints(_curveLow.ToList());
            var polygonPointsHigh = CalculatePolygonPoints(_curveHigh.ToList());
            // Example: low (0,0),(1,0) and high (0,5),(1,5) become (0,0),(1,0),(1,5),(0,5), and
            // the closed figure then joins (0,5) back to (0,0).
            polygonPointsHigh.Reverse(); //Reverse in order to create a closed polygon
            polygonPointsLow.AddRange(polygonPointsHigh);
            // The list is empty only when both curves are empty. A single non-empty curve still
            // gives a degenerate figure.
            if (polygonPointsLow.Count == 0) { return Geometry.Empty; }
            var polygon = new StreamGeometry();
            using (var polygonContext = polygon.Open())
            {
                // The figure is filled and closed. PolyLineTo repeats the start point, which adds
                // a zero-length first segment.
                polygonContext.BeginFigure(polygonPointsLow[0], true, true);
                polygonContext.PolyLineTo(polygonPointsLow, isStroked, isSmoothJoin);
                polygonContext.Close();
            }
            return polygon;
        }

        private Geometry BuildStepPolyGeometry()
        {
            var polyPoints = CalculateStepPolygonPoints();
            if (polyPoints == null || polyPoints.Count == 0) { return Geometry.Empty; }
            var polygon = new StreamGeometry();
            using (var polygonContext = polygon.Open())
            {
                polygonContext.BeginFigure(polyPoints[0], true, true);
                polygonContext.PolyLineTo(polyPoints, isStroked, isSmoothJoin);
                polygonContext.Close();
            }
            return polygon;
        }

        /// <summary>
        /// Each low symbol is paired with the first high symbol whose X is exactly equal. If there
        /// is no such high symbol, First throws InvalidOperationException. Each X then gets a flat
        /// band that reaches halfway to its neighbours, while the two end X values stop at their
        /// own position. Example: view x 0, 10, 30 give bands 0..5, 5..20 and 20..30.
        /// </summary>
        private List<Point> CalculateStepPolygonPoints()
        {
            var xPoints = new List<IRangePoint>();

            foreach (var pointLow in _curveLow)
            {
                var pointHigh = _curveHigh.First(p => p.X == pointLow.X);
                var item = new RangePoint(pointLow.X, pointLow.Y, pointHigh.Y);
                xPoints.Add(item);
            }

            var polygonPointsLow = new List<Point>();
            var polygonPointsHigh = new List<Point>();
            // At least two points are needed, because the first iteration reads xPoints[i + 1].
            // Fewer points return an empty list, which the caller turns into Geometry.Empty.
            if (xPoints.Count() <= 1) return polygonPointsLow;

            for (int i = 0; i < xPoints.Count; i++)
            {
                var xPoint = xPoints[i];
                double xViewConverted = _xConverter.ConvertToView(xPoint.X);
                var point1YMin = _yConverter.ConvertToView(xPoint.YMin);
                var point1YMax = _yConverter.ConvertToView(xPoint.YMax);
                double viewPoint1X, viewPoint2X;
                if (i == 0)
                {
                    var point2X = _xConverter.ConvertToView(xPoints[i + 1].X);
                    viewPoint2X = xViewConverted + (point2X - xViewConverted) / 2;
                    viewPoint1X = xViewConverted;
                }
                else if (i == xPoints.Count() - 1)
                {
                    var point1X = _xConverter.ConvertToView(xPoints[i - 1].X);
                    viewPoint1X = xViewConverted - (xViewConverted - point1X) / 2;
                    viewPoint2X = xViewConverted;
                }
                else
                {
                    var point1X = _xConverter.ConvertToView(xPoints[i - 1].X);
                    var point2X = _xConverter.ConvertToView(xPoints[i + 1].X);
                    viewPoint1X = xViewConverted - (xViewConverted - point1X) / 2;
                    viewPoint2X = xViewConverted + (point2X - xViewConverted) / 2;
                }
                // Neighbouring bands share their boundary x, so consecutive points such as (5,
                // lowA) and (5, lowB) form the vertical riser of each step.
                polygonPointsLow.Add(new Point(viewPoint1X, point1YMin));
                polygonPointsLow.Add(new Point(viewPoint2X, point1YMin));
                polygonPointsHigh.Add(new Point(viewPoint1X, point1YMax));
                polygonPointsHigh.Add(new Point(viewPoint2X, point1YMax));
            }

            polygonPointsHigh.Reverse(); //Reverse in order to create a closed polygon
            polygonPointsLow.AddRange(polygonPointsHigh);
            return polygonPointsLow;
        }

        /// <summary>
        /// Converts each symbol through the current converters in list order. A null list gives an
        /// empty result.
        /// </summary>
        private List<Point> CalculatePolygonPoints(IList<ISymbol> symbols)
        {
            var polygonPoints = new List<Point>(); // Set points

            if (symbols != null)
            {
                foreach (var symbol in symbols)
                {
                    double xViewConverted = _xConverter.ConvertToView(symbol.X);
                    double yViewConverted = _yConverter.ConvertToView(symbol.Y);
                    polygonPoints.Add(new Point(xViewConverted, yViewConverted));
                }
            }
            return polygonPoints;
        }

        /// <summary>
        /// Holds one X with the paired lower and upper Y values used by the step builder.
        /// </summary>
        private class RangePoint : IRangePoint
        {
            public double X { get; private set; }
            public double YMin { get; private set; }
            public double YMax { get; private set; }

            public RangePoint(double x, double yMin, double yMax)
            {
                X = x;
                YMin = yMin;
                YMax = yMax;
            }
        }
    }
}
