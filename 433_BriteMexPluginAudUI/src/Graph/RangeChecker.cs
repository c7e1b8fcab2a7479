/*
 * Hit-tests points on a graph canvas against a fixed center point, within a radius derived from
 * the graph's symbol size. The constructor converts SymbolSize to canvas pixels and fixes the
 * range and its square. Each later check only maps a point to canvas coordinates, applies any
 * symbol offset and compares squared distances, so no square root is needed.
 */
using System.Windows;
using System.Windows.Input;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    public class RangeChecker
    {
        private readonly double range;
        private readonly double rangeSquared;
        private readonly double symbolSizePixels;
        private readonly BriteMex.WpfGraph.WpfXYTransformer transformer;

        public Point CenterPoint { get; private set; }

        public RangeChecker(ISimpleGraph graph,
            Point centerPoint,
            double rangeSymbolSizeFraction)
        {
            CenterPoint = centerPoint;
            transformer = graph.PrimaryXYTransformer;

            // Subtracting the canvas position of 0 turns a size into a pixel length; on a downward
            // axis the result is negative, and squaring cancels the sign.
            symbolSizePixels = transformer.P2_2Canvas(graph.SymbolSize) - transformer.P2_2Canvas(0.0);
            range = symbolSizePixels * rangeSymbolSizeFraction;
            // Example: a SymbolSize spanning 20 px with fraction 0.5 gives range 10 and
            // rangeSquared 100.
            rangeSquared = range * range;
        }

        public bool IsWithinRange(Rect canvasRect)
        {
            // This overload ignores the range and only tests whether the rectangle contains the
            // center.
            return canvasRect.Contains(CenterPoint);
        }

        public bool IsWithinRange(WpfSymbolPoint symbolPoint)
        {
            var canvasPoint = transformer.Data2Canvas(symbolPoint.Point);
            // Offsets are in symbol-size units, so with 20 px symbols an offset of (0, -0.1)
            // shifts the point by -2 px in y.
            double xPixels = symbolSizePixels * symbolPoint.Offset.X;
            double yPixels = symbolSizePixels * symbolPoint.Offset.Y;
            canvasPoint.Offset(xPixels, yPixels);
            double dSquared = DistanceSquared(CenterPoint, canvasPoint);
            // The bound is inclusive: a point 6 px right and 8 px down gives 36 + 64 = 100 and
            // passes when rangeSquared is 100.
            return dSquared <= rangeSquared;
        }

        public bool IsWithinRange(Point dataPoint)
        {
            var canvasPoint = transformer.Data2Canvas(dataPoint);
            double dSquared = DistanceSquared(CenterPoint, canvasPoint);
            return dSquared <= rangeSquared;
        }

        public bool IsWithinRangeVertical(WpfSymbolPoint sp)
        {
            var canvasPoint = transformer.Data2Canvas(sp.Point);
            double xPixels = symbolSizePixels * sp.Offset.X;
            double yPixels = symbolSizePixels * sp.Offset.Y;

            canvasPoint.Offset(xPixels, yPixels);
            // Only the y difference counts, so a point in any column passes if it lies within
            // range vertically.
            double dSquared = VerticalDistanceSquared(CenterPoint, canvasPoint);
            return dSquared <= rangeSquared;
        }

        private static double DistanceSquared(Point a, Point b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        private static double VerticalDistanceSquared(Point a, Point b)
        {
            double dy = a.Y - b.Y;
            return dy * dy;
        }
    }

    public class MouseRangeChecker : RangeChecker
    {
        /// <summary>
        /// Uses half a symbol size and takes the mouse position once, relative to LayerCanvas;
        /// CenterPoint does not follow later mouse moves.
        /// </summary>
        public MouseRangeChecker(ISimpleGraph graph)
            : base(graph, Mouse.GetPosition(graph.LayerCanvas), 0.5)
        {
        }
    }
}
