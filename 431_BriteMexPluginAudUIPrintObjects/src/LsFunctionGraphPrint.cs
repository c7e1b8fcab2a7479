/*
 * Turns a single loudness-scaling function graph into a PNG data URI for printing. It plots
 * included dots filled with the brush and excluded dots as hollow rings outlined in the brush. It
 * also draws the fitted density curve and an optional norm band, and shows the frequency text.
 * When both dot lists are null or empty, none of this is drawn and a blank PNG as wide as the
 * laid-out graph is returned. The graph's Name is set from the brush colour by GetName.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UI.Graph;
using System.Windows.Controls;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin.Aud;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    // the WPF point the graphs draw (432 has a Point of its own in the enclosing namespace)
    using Point = System.Windows.Point;

    public static class LsFunctionGraphPrint
    {
        public static string DrawGraphBase64(List<Point> includedDots, List<Point> excludedDots, string freq, FunctionGraphFit dotFit, FittedNormDataCurve normFit, double width, Brush brush)
        {
            var includedEmpty = includedDots == null || includedDots.Count == 0;
            var excludedEmpty = excludedDots == null || excludedDots.Count == 0;
            var bothAreEmpty = includedEmpty && excludedEmpty;

            LsFunctionGraph graph = new LsFunctionGraph
            {
                Width = width,
                Height = int.MaxValue,
                Background = Brushes.White,
                Name = GetName(brush),
                BorderStroke = brush,
                BorderThickness = new Thickness(1),
                ValueRect = new Doublelist { -20, 0, 120, 50 },
                GradientVisible = false,
                ShowCommentBox = false
            };

            // The dot shape is cleared before any series is added, so only this call's dots
            // appear.
            graph.ClearDotShape();
            // If only one list holds dots, the graph is still drawn. The empty list is skipped
            // inside UpdateDots.
            if (!bothAreEmpty)
            {
                UpdateDots(graph, includedDots, brush, null);
                // A transparent fill with a border in the brush colour draws excluded dots as
                // hollow rings.
                UpdateDots(graph, excludedDots, Brushes.Transparent, brush);
                graph.FreqText = freq;
                UpdateDensityCurve(graph, dotFit, brush);
                UpdateNormCurve(graph, normFit);
            }
            graph.Arrange(new Rect(new Size(graph.Width, graph.Height)));
            graph.UpdateLayout();

            // Layout has already run at this point, so ActualWidth is valid for the blank image.
            if (bothAreEmpty)
            {
                var actualWidth = (int)(graph.ActualWidth + 0.5);
              return "data:image/png;base64," + Utility.BlankPNGBase64(actualWidth);
            }

            return "data:image/png;base64," + Utility.Element2PNGBase64(graph, 300);
        }

        /// <summary>
        /// A null or empty list adds nothing, so the graph never gets an empty series.
        /// </summary>
        private static void UpdateDots(LsFunctionGraph graph,
            IEnumerable<Point> dots,
            Brush fillBrush,
            Brush borderBrush)
        {
            if (dots == null)
            {
                return;
            }

            var ps = dots.ToList();
            if (ps.Count == 0)
            {
                return;
            }

            var series = new WpfDotPointDataSeries();
            series.Fill = fillBrush;
            series.Border = borderBrush;
            series.AddToPoints(ps);
            graph.AddSeries(series);
        }

        private static void UpdateDensityCurve(LsFunctionGraph graph, FunctionGraphFit fit, Brush brush)
        {
            // If fit is null, null is passed in place of the curve's points.
            graph.UpdateDensityShape(brush, fit?.SevenPoints);
        }

        private static void UpdateNormCurve(LsFunctionGraph graph, FittedNormDataCurve normFit)
        {
            // Each part of the norm band that is missing is passed as null. The band is added only
            // when normFit itself is present.
            if (normFit != null)
            {
                graph.NormShape.NormDataSeries.Add(new WpfLsNormDataSerie(normFit.Lower?.SevenPoints, normFit.Mean?.SevenPoints, normFit.Upper?.SevenPoints));
            }
        }

        /// <summary>
        /// Red is checked before blue, so a colour with both R and B at 255 is named red. Any brush
        /// that is not a SolidColorBrush gets a fixed placeholder name.
        /// </summary>
        private static string GetName(Brush brush)
        {
            var solidColor = brush as SolidColorBrush;
            if (solidColor == null)
            {
                return "Not_a_SolidColorBrush";
            }
            if (solidColor.Color.R == 255)
            {
                return "Red_report_graph";
            }
            if (solidColor.Color.B == 255)
            {
                return "Blue_report_graph";
            }
            return "I_am_a_mystery";
        }
    }
}
