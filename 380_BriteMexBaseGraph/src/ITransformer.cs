namespace BriteMex.BaseGraph
{
    using System.Drawing;

    /// <summary>
    /// Converts between graph values and screen pixels (the graph's axes, zoom and pan).
    /// </summary>
    public interface ITransformer
    {
        /// <summary>The plot area on the screen.</summary>
        Rectangle ScreenBounds { get; }

        /// <summary>The graph is being printed (no volatile content, no zoom).</summary>
        bool PrintInProgress { get; set; }

        Point ToScreen(PointF graphPoint);

        Point ToScreenUnzoomed(PointF graphPoint);

        PointF ToGraph(Point screenPoint);

        PointF ToGraphUnzoomed(Point screenPoint);

        /// <summary>Clips the line to ScreenBounds; false when nothing of it is inside.</summary>
        bool ClipScreenLine(ref Point p1, ref Point p2);
    }

    /// <summary>
    /// How a curve is drawn through its points.
    /// </summary>
    public enum Smoothing
    {
        NoSmoothing,
        Spline,
        SplineCosedCurve,
        // The REM graph's (494) names: smoothed (spline) or not; Narrow and Wide have no counterpart
        Yes = Spline,
        Always = Spline,
        No = NoSmoothing,
        Never = NoSmoothing,
        None = NoSmoothing,
        Line = NoSmoothing,
        Narrow = 49152,
        Wide = 49153,
    }

    /// <summary>
    /// Liang-Barsky line clipping against a rectangle.
    /// </summary>
    internal static class LiangBarsky
    {
        internal static bool ClipLine(Rectangle bounds, ref Point p1, ref Point p2)
        {
            double t0 = 0, t1 = 1;
            double dx = p2.X - p1.X, dy = p2.Y - p1.Y;
            if (!Clip(-dx, p1.X - bounds.Left, ref t0, ref t1) ||
                !Clip(dx, bounds.Right - p1.X, ref t0, ref t1) ||
                !Clip(-dy, p1.Y - bounds.Top, ref t0, ref t1) ||
                !Clip(dy, bounds.Bottom - p1.Y, ref t0, ref t1))
                return false;
            var start = p1;
            if (t1 < 1)
                p2 = new Point((int)System.Math.Round(start.X + t1 * dx), (int)System.Math.Round(start.Y + t1 * dy));
            if (t0 > 0)
                p1 = new Point((int)System.Math.Round(start.X + t0 * dx), (int)System.Math.Round(start.Y + t0 * dy));
            return true;
        }

        private static bool Clip(double p, double q, ref double t0, ref double t1)
        {
            if (p == 0)
                return q >= 0;
            double r = q / p;
            if (p < 0)
            {
                if (r > t1) return false;
                if (r > t0) t0 = r;
            }
            else
            {
                if (r < t0) return false;
                if (r < t1) t1 = r;
            }
            return true;
        }
    }
}
