/*
 * Turns loudness-scaling contour curves into a PNG data URI for printing. The graph is built with
 * fixed value bounds, and is filled only when there are curves. Optionally it gets a translucent
 * grey band for the unusable area. With no curves the result is a blank PNG as wide as the
 * laid-out graph. The shorter overload passes a default UnusableAreaInfo and turns the band off.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UI.Graph;
using System.Windows.Controls;
using BriteMex.Plugin.Aud;
using System;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    // the WPF point the graphs draw (432 has a Point of its own in the enclosing namespace)
    using Point = System.Windows.Point;

    public static class LsContourGraphPrint
    {
        public static string DrawGraphBase64(Dictionary<int, List<Point>> contourCurves, UnusableAreaInfo unusableArea, bool showUnusableArea, double width, Brush brush)
        {
            bool curveDataIsEmpty = contourCurves == null || contourCurves.Count <= 0;
            LsContourGraph graph = new LsContourGraph
            {
                Width = width,
                Height = int.MaxValue,
                Background = Brushes.White,
                ValueRect = new Doublelist { 125, -10, 8000, 120 },
                GradientVisible = false
            };
            if (!curveDataIsEmpty)
            {
                graph.UpdateFrom(contourCurves, brush);
                // The band is added only on top of real curves, and only when showUnusableArea is
                // set.
                if (showUnusableArea)
                {
                    UpdateUnusableArea(graph, unusableArea);
                }
            }
            // Layout runs even when there are no curves, because the blank image needs
            // ActualWidth.
            graph.Arrange(new Rect(new Size(graph.Width, graph.Height)));
            graph.UpdateLayout();

            if (curveDataIsEmpty)
            {
                // The width is rounded to the nearest pixel, so 412.6 becomes 413.
                int actualWidth = (int) (graph.ActualWidth + 0.5);

                return "data:image/png;base64," + Utility.BlankPNGBase64(actualWidth);
            }

            var base64 = "data:image/png;base64," + Utility.Element2PNGBase64(graph, 300);
            return base64;

        }

        public static string DrawGraphBase64(Dictionary<int, List<Point>> contourCurves, double width, Brush brush)
        {
            return DrawGraphBase64(contourCurves, new UnusableAreaInfo(), false, width, brush);
        }

        private static void UpdateUnusableArea(LsContourGraph contourGraph, UnusableAreaInfo unusableArea)
        {
            // Old unusable-area series are cleared first, so repeated calls replace the band
            // instead of stacking copies.
            contourGraph.ClearUnusableAreaDataSeries();

            var color = Colors.Gray;
            // An alpha of 75 out of 255 makes the grey fill translucent, so curves behind it stay
            // visible.
            color.A = 75;

            var fill = new SolidColorBrush(color);
            var unusableAreaDataSeries = GetUnusableAreaDataSeries(unusableArea, fill);
            contourGraph.AddUnusableAreaDataSeries(unusableAreaDataSeries);
            contourGraph.Refresh();
        }

        private static WpfUnusableAreaDataSeries GetUnusableAreaDataSeries(UnusableAreaInfo uaInfo, Brush fill)
        {
            return new WpfUnusableAreaDataSeries
            {
                InaudibleLimit = uaInfo.InaudibleLimit,
                TooLoudLimit = uaInfo.TooLoudLimit,
                Fill = fill,
            };
        }
    }
}
