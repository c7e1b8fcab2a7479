/*
 * Draws every point of every visible series as an outlined rectangle on a WPF canvas, using the
 * transformer handed to Initialize to map data to canvas coordinates. Initialize must therefore be
 * called before Render. Render walks the layers twice: first every layer except the foreground
 * index, then that one layer alone. RenderLayer makes a new Rectangle for each point and adds it
 * to the canvas children. Bar width depends only on the point's canvas distance to its immediate
 * neighbours in the same series.
 */
namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.WpfGraph;

    /// <summary>
    /// The TE spectral response as bars (one per band point), the bar counterpart of
    /// WpfMultiPolygonShapeGravitated: each point of a series stands as a bar from the bottom of the
    /// graph up to its value, as wide as 80 % of the distance to its nearest neighbour (12 px for a
    /// lone point). The foreground curve's layer is drawn last.
    /// </summary>
    public class WpfBarGraphShape : WpfShape, IWpfOaeShape
    {
        /// <summary>
        /// Used when a series has only one point, so no gap exists. Also used when a neighbour sits
        /// at the same canvas X, so the gap is 0.
        /// </summary>
        private const double LonePointWidth = 12.0;
        private WpfXYTransformer transformer;
        /// <summary>
        /// The value -1 holds no layer back, and so does any index past the last layer: all layers
        /// are then drawn once, in list order.
        /// </summary>
        private int foregroundIndex = -1;

        public WpfBarGraphShape()
        {
            Series = new List<WpfDataSeriesLayer>();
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
            // Render reads this one snapshot for both passes, so the count and the foreground
            // index refer to the same list.
            List<WpfDataSeriesLayer> layers = Series.ToList();
            for (int i = 0; i < layers.Count; i++)
            {
                if (i != foregroundIndex)
                {
                    RenderLayer(canvas, layers[i]);
                }
            }

            // Range check so an unset or stale foreground index adds no extra pass.
            if (foregroundIndex >= 0 && foregroundIndex < layers.Count)
            {
                RenderLayer(canvas, layers[foregroundIndex]);
            }
        }

        private void RenderLayer(Canvas canvas, WpfDataSeriesLayer layer)
        {
            // Canvas Y grows downward, so each bar runs from its point's canvas Y down to this
            // line, the canvas Y of YMin.
            double bottom = transformer.P2_2Canvas(transformer.YMin);
            foreach (WpfDataSeries serie in layer)
            {
                // Null, hidden or empty series add no bars.
                if (serie == null || !serie.Visible || serie.Points.Count == 0)
                {
                    continue;
                }

                List<Point> points = serie.Points.Select(item => (Point)transformer.Data2Canvas(item)).ToList();
                WpfDataSeriesFill fill = serie as WpfDataSeriesFill;
                for (int i = 0; i < points.Count; i++)
                {
                    // Example: canvas X values 100, 130 and 150 give gaps of 30, then min(30, 20)
                    // = 20, then 20. The widths are 24, 16 and 16. A lone point keeps MaxValue and
                    // gets LonePointWidth.
                    double gap = double.MaxValue;
                    if (i > 0)
                    {
                        gap = Math.Min(gap, Math.Abs(points[i].X - points[i - 1].X));
                    }
                    if (i < points.Count - 1)
                    {
                        gap = Math.Min(gap, Math.Abs(points[i + 1].X - points[i].X));
                    }
                    double width = gap == double.MaxValue || gap <= 0 ? LonePointWidth : gap * 0.8;

                    // Height is the distance from the point to the bottom line, clamped at 0, so a
                    // point below the bottom gives an empty bar rather than a negative size.
                    var bar = new Rectangle
                    {
                        Width = width,
                        Height = Math.Max(0, bottom - points[i].Y),
                        Stroke = serie.Stroke,
                        StrokeThickness = serie.StrokeThickness,
                        StrokeDashArray = serie.StrokeDashArray,
                    };
                    // Only fill series get a fill, and not when their brush is the shared
                    // Brushes.Transparent instance (a reference comparison). Otherwise the bar is
                    // outline only.
                    if (fill != null && fill.FillBrush != Brushes.Transparent)
                    {
                        bar.Fill = fill.FillBrush;
                    }
                    // Centres the bar horizontally on the point's X.
                    Canvas.SetLeft(bar, points[i].X - width / 2);
                    // The top is the higher of the point and the bottom line, so a point below the
                    // bottom puts the zero-height bar on the bottom line.
                    Canvas.SetTop(bar, Math.Min(points[i].Y, bottom));
                    canvas.Children.Add(bar);
                }
            }
        }
    }
}
