/*
 * Draws each visible, non-empty fill series as a filled area between its curve and the
 * transformer's YMin baseline, in ascending ZIndex order.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// When rendering, the DataSeries are gravitated to the origo
    /// </summary>
    public class WpfPolygonShapeGravitated : WpfShape
    {
        private WpfXYTransformer transformer;

        public WpfPolygonShapeGravitated(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
        }

        public override void Render(Canvas canvas)
        {
            // The loop variable casts every series to WpfDataSeriesFill, so each series here must
            // be one. A null entry passes the cast and is skipped below.
            foreach (WpfDataSeriesFill serie in GraphDataSeries.OrderBy(serie => serie.ZIndex).ToList())
            {
                if (serie != null && serie.Visible)
                {
                    if (serie.Points.Count > 0)
                    {
                        PointCollection points = new PointCollection();

                        // The outline starts on the baseline below the first x, runs through the
                        // points, drops to the baseline at the last x and returns to the start.
                        // Example with YMin 0 and points (1,5),(2,7),(3,4):
                        // (1,0),(1,5),(2,7),(3,4),(3,0),(1,0), before mapping to canvas.
                        points.Add(transformer.Data2Canvas(new Point() { X = serie.Points[0].X, Y = transformer.YMin }));

                        foreach (var item in serie.Points)
                        {
                            Point point = (Point)transformer.Data2Canvas(item);
                            points.Add(point);
                        }
                        points.Add(transformer.Data2Canvas(new Point() { X = serie.Points[serie.Points.Count - 1].X, Y = transformer.YMin }));
                        points.Add(transformer.Data2Canvas(new Point() { X = serie.Points[0].X, Y = transformer.YMin }));

                        Polyline polyline = new Polyline() { StrokeLineJoin = PenLineJoin.Round };
                        polyline.Fill = serie.FillBrush;
                        // Stroke uses the fill brush, so the edge, drawn with the series thickness
                        // and dashes, blends into the area.
                        polyline.Stroke = serie.FillBrush;
                        polyline.StrokeThickness = serie.StrokeThickness;
                        polyline.StrokeDashArray = serie.StrokeDashArray;
                        polyline.Points = points;
                        canvas.Children.Add(polyline);
                    }
                }
            }
        }
    }
}
