/*
 * Holds one curve's points and line style for the XXY scatter graph. It hands out the points
 * converted to canvas coordinates and builds the pen they are drawn with.
 */
using System.Collections.Generic;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfXXYDataSeries: WpfBaseDataSeries
    {
        readonly List<XXYPoint> points;

        public WpfXXYDataSeries()
        {
            Stroke = Brushes.Black;
            StrokeThickness = 1.0;
            StrokeDashArray = null;
            points = new List<XXYPoint>();
        }

        /// <summary>
        /// The new list means adding or removing points on the copy leaves the source series
        /// unchanged. The brush and dash collection are shared between the two series, not cloned.
        /// </summary>
        public WpfXXYDataSeries(WpfXXYDataSeries dataSeries)
        {
            Stroke = dataSeries.Stroke;
            StrokeThickness = dataSeries.StrokeThickness;
            StrokeDashArray = dataSeries.StrokeDashArray;
            points = new List<XXYPoint>(dataSeries.points);
        }

        /// <summary>
        /// Keeps the points whose XX.X lies in the inclusive range. With 125 and 8000, a point at
        /// 8000 stays and one at 10000 is dropped; the input series itself is not changed.
        /// </summary>
        public static WpfXXYDataSeries GetFilteredFrequencies(WpfXXYDataSeries orignialSeries, double minFrequency, double maxFrequency)
        {
            var series = new WpfXXYDataSeries(orignialSeries);
            series.points.RemoveAll(xxyPoint => xxyPoint.XX.X < minFrequency || xxyPoint.XX.X > maxFrequency);
            return series;
        }

        public void Add(XXYPoint xxyPoint)
        {
            points.Add(xxyPoint);
        }

        public int Count => points.Count;

        /// <summary>
        /// Pairs each canvas point with its XX.X so that XXYScatterElement can tell which
        /// consecutive points share the same x.
        /// </summary>
        internal List<PointAndDouble> TransformPointsToCanvasCoordinates(WpfXXYTransformer transformer)
        {
            var canvasPoints = new List<PointAndDouble>();

            foreach (var point in points)
            {
                var canvasPoint = transformer.Data2Canvas(point);
                canvasPoints.Add(new PointAndDouble(canvasPoint, point.XX.X));
            }

            return canvasPoints;
        }

        #region Style
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        #endregion

        /// <summary>
        /// Builds a new pen on each call from the current style properties.
        /// </summary>
        public Pen GetPen()
        {
            return new Pen(Stroke, StrokeThickness)
                        {
                            DashStyle = new DashStyle {Dashes = StrokeDashArray}
                        };
        }
    }
}
