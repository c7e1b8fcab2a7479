using System.Collections.Generic;
using System.Windows;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// Finds the tymp curve a click on the graph means: the curve with a drawn point nearest to the
    /// click (both in view coordinates). Null when no curve has a point.
    /// </summary>
    internal static class DistanceCalculator
    {
        public static TympCurveShape GetNearestCurve(Point clickPoint, IEnumerable<TympCurveShape> curves)
        {
            TympCurveShape nearest = null;
            double nearestDistance = double.MaxValue;
            foreach (var curve in curves)
            {
                if (curve.Points == null)
                    continue;
                foreach (var point in curve.Points)
                {
                    var distance = (new Point(point.ViewX, point.ViewY) - clickPoint).LengthSquared;
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearest = curve;
                    }
                }
            }
            return nearest;
        }
    }
}
