namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using BriteMex.WpfGraph;

    /// <summary>
    /// Filled areas under curves (the noise floor and its one and two standard deviation bands of
    /// each DP curve): every series of a layer is drawn as a polygon from its points down to the
    /// bottom of the graph. Series holds one layer per curve; the layer given to SetForeground is
    /// drawn last, over the others.
    /// </summary>
    public class WpfMultiPolygonShapeGravitated : WpfShape, IWpfOaeShape
    {
        private WpfXYTransformer transformer;
        private int foregroundIndex = -1;

        public WpfMultiPolygonShapeGravitated()
        {
            Series = new List<WpfDataSeriesLayer>();
        }

        public WpfMultiPolygonShapeGravitated(WpfXYTransformer transformer)
            : this()
        {
            this.transformer = transformer;
        }

        public List<WpfDataSeriesLayer> Series { get; set; }

        public void Initialize(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
        }

        public override void SetForeground(int index)
        {
            foregroundIndex = index;
        }

        public override void Render(Canvas canvas)
        {
            List<WpfDataSeriesLayer> layers = Series.ToList();
            for (int i = 0; i < layers.Count; i++)
            {
                if (i != foregroundIndex)
                {
                    RenderLayer(canvas, layers[i]);
                }
            }

            if (foregroundIndex >= 0 && foregroundIndex < layers.Count)
            {
                RenderLayer(canvas, layers[foregroundIndex]);
            }
        }

        private void RenderLayer(Canvas canvas, WpfDataSeriesLayer layer)
        {
            foreach (WpfDataSeries serie in layer)
            {
                if (serie == null || !serie.Visible || serie.Points.Count == 0)
                {
                    continue;
                }

                PointCollection points = new PointCollection();
                foreach (var item in serie.Points)
                {
                    points.Add((Point)transformer.Data2Canvas(item));
                }

                // Down to the bottom of the graph under the last and the first point.
                double bottom = transformer.P2_2Canvas(transformer.YMin);
                points.Add(new Point(points[points.Count - 1].X, bottom));
                points.Add(new Point(points[0].X, bottom));

                Polygon polygon = new Polygon { Points = points, StrokeLineJoin = PenLineJoin.Round };
                WpfDataSeriesFill fill = serie as WpfDataSeriesFill;
                if (fill != null && fill.FillBrush != Brushes.Transparent)
                {
                    polygon.Fill = fill.FillBrush;
                }

                polygon.Stroke = serie.Stroke;
                polygon.StrokeThickness = serie.StrokeThickness;
                polygon.StrokeDashArray = serie.StrokeDashArray;
                canvas.Children.Add(polygon);
            }
        }
    }
}
