/*
 * Draws each visible, non-empty data series as a polyline through its points mapped to canvas
 * coordinates, in ascending ZIndex order. The polyline is filled when the series is a fill series
 * with a non-transparent brush.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.WpfGraph
{
    public class WpfPolygonShape : WpfShape
    {
        private WpfXYTransformer transformer;

        public WpfPolygonShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
        }

        public override void Render(Canvas canvas)
        {

            // ToList takes a sorted copy, so the loop iterates a snapshot rather than the live
            // collection. Series with equal ZIndex keep their list order because OrderBy is
            // stable.
            foreach (WpfDataSeries serie in GraphDataSeries.OrderBy(serie => serie.ZIndex).ToList()) //Added copy for thread safety
            {
                if (serie != null && serie.Visible)
                {
                    if (serie.Points.Count > 0)
                    {

                        PointCollection points = new PointCollection();
 
                        foreach (var item in serie.Points)
                        {

                            Point point = (Point)transformer.Data2Canvas(item);
                            points.Add(point);
                        }

                        Polyline polyline = new Polyline() { StrokeLineJoin = PenLineJoin.Round };
                        // Fill is set only for fill series whose brush is not the
                        // Brushes.Transparent instance. A filled Polyline paints the area as if
                        // its ends were joined.
                        if (serie is WpfDataSeriesFill && ((WpfDataSeriesFill)serie).FillBrush != Brushes.Transparent)
                            polyline.Fill = ((WpfDataSeriesFill)serie).FillBrush;
                        polyline.Stroke = serie.Stroke;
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
