/*
 * Builds smooth WPF geometries by joining consecutive points with cubic Bézier segments whose
 * control points are derived from the neighbouring points. GetBeizerCurveSegment computes the
 * control points for one pair, looking one point back and one point ahead. The public builders and
 * the test helper loop over consecutive pairs and either stream the segments into a
 * StreamGeometryContext or collect them in a list. Closed curves append the first point to a copy
 * of the list and let the neighbour lookup wrap around.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    public static class InterpolationUtils
    {
        #region PUBLIC INTERFACE

        /// <summary>
        /// Curves need at least three points, otherwise Geometry.Empty is returned; a closed curve
        /// appends the first point to a copy of the caller's list.
        /// </summary>
        public static Geometry CreateStreamGeometryForSmoothLine(List<Point> points, bool isClosedCurve = false)
        {
            var geometry = new StreamGeometry();

            if (points.Count < 3)
            {
                return Geometry.Empty;
            }

            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(points[0], isFilled: true, isClosed: isClosedCurve);

                if (isClosedCurve)
                {
                    // The caller's list is left as it was. The copy ends on the start point, so
                    // the last segment returns there: three points become four and give three
                    // segments.
                    points = new List<Point>(points) { points.First() };
                }

                // One segment per adjacent pair, Count - 1 in all, each ending at points[i + 1].
                for (int i = 0; i < points.Count - 1; i++)
                {
                    BeizerCurveSegment curveSegment = GetBeizerCurveSegment(points, isClosedCurve, i);
                    context.BezierTo(curveSegment.FirstControlPoint, curveSegment.SecondControlPoint, curveSegment.EndPoint, isStroked: true, isSmoothJoin: true);
                }

                context.Close();
            }

            return geometry;
        }

        /// <summary>
        /// Traces lowerPoints as a smooth curve, joins them to higherPoints with a straight edge,
        /// traces those, and returns to the start. Both lists need at least one point, because
        /// index 0, First and Last are read.
        /// </summary>
        public static Geometry CreateStreamGeometryForSmoothPolygon(List<Point> lowerPoints, List<Point> higherPoints, bool isStroked, bool isSmoothJoin)
        {
            var geometry = new StreamGeometry();

            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(lowerPoints[0], isFilled: true, isClosed: false);

                InterpolateWithStreamGeometryContext(context, lowerPoints, isStroked, isSmoothJoin);

                // With fewer than three points no curve was drawn, so these LineTo calls give
                // straight edges instead; after a curve they add a zero-length line to the point
                // already reached.
                context.LineTo(lowerPoints.Last(), isStroked, isSmoothJoin);

                context.LineTo(higherPoints.First(), isStroked, isSmoothJoin);

                InterpolateWithStreamGeometryContext(context, higherPoints, isStroked, isSmoothJoin);

                context.LineTo(higherPoints.Last(), isStroked, isSmoothJoin);
                // Returning to lowerPoints' first point closes the outline explicitly, because the
                // figure was begun with isClosed false.
                context.LineTo(lowerPoints.First(), isStroked, isSmoothJoin);
                context.Close();
            }

            return geometry;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Always builds open-curve segments. Below three points it draws nothing, and the caller's
        /// straight lines connect the ends.
        /// </summary>
        private static void InterpolateWithStreamGeometryContext(StreamGeometryContext context, List<Point> points, bool isStroked, bool isSmoothJoin)
        {
            if (points.Count < 3)
            {
                return;
            }

            for (var i = 0; i < points.Count - 1; i++)
            {
                BeizerCurveSegment curveSegment = GetBeizerCurveSegment(points, false, i);
                context.BezierTo(curveSegment.FirstControlPoint, curveSegment.SecondControlPoint, curveSegment.EndPoint, isStroked, isSmoothJoin);
            }
        }

        #endregion

        #region FOR TESTING PURPOSE ONLY

        /// <summary>
        /// Returns null rather than an empty list for fewer than three points, and it also appends
        /// the closing point to a copy of the caller's list.
        /// </summary>
        internal static List<BeizerCurveSegment> InterpolatePointWithBeizerCurves(List<Point> points, bool isClosedCurve = false)
        {
            if (points.Count < 3)
            {
                return null;
            }

            var beizerCurves = new List<BeizerCurveSegment>();
            if (isClosedCurve)
            {
                points = new List<Point>(points) { points.First() };
            }

            // Uses the same loop and segment call as the smooth-line geometry, so tests can check
            // those control points directly.
            for (int i = 0; i < points.Count - 1; i++)
            {
                BeizerCurveSegment curveSegment = GetBeizerCurveSegment(points, isClosedCurve, i);
                beizerCurves.Add(curveSegment);
            }

            return beizerCurves;
        }

        #endregion

        #region HELPER FUNCTIONS

        /// <summary>
        /// Builds the segment from A = points[index] to B = points[index + 1], using C before A and
        /// D after B; index must lie between 0 and Count - 2.
        /// </summary>
        private static BeizerCurveSegment GetBeizerCurveSegment(List<Point> points, bool isClosedCurve, int index)
        {
            double xa = points[index].X, ya = points[index].Y, xb = points[index + 1].X, yb = points[index + 1].Y,
                xc, yc, xd, yd, xm, ym, xn, yn, distanceFromMToB, distanceFromBToN, xp, yp, xq, yq,
                proportion, xCenterOfBisectionControlPoint, yCenterOfBisectionControlPoint, xc1, yc1;

            // At an open start, C is A itself. In a closed list, points[Count - 2] is the real
            // last point, because the final element repeats the first.
            if (index == 0)
            {
                // first point
                if (isClosedCurve)
                {
                    // wrap around
                    Point lastPointInCurve = points[points.Count - 2];
                    xc = lastPointInCurve.X;
                    yc = lastPointInCurve.Y;
                }
                else
                {
                    xc = points[index].X;
                    yc = points[index].Y;
                }
            }
            else
            {
                xc = points[index - 1].X;
                yc = points[index - 1].Y;
            }

            // Likewise, at an open end D is B itself; when closed, D is points[1], the point after
            // the repeated start.
            if (index == points.Count - 2)
            {
                // last point
                if (isClosedCurve)
                {
                    // wrap around
                    Point firstPointInCurve = points[1];
                    xd = firstPointInCurve.X;
                    yd = firstPointInCurve.Y;
                }
                else
                {
                    xd = points[index + 1].X;
                    yd = points[index + 1].Y;
                }
            }
            else
            {
                xd = points[index + 2].X;
                yd = points[index + 2].Y;
            }

            // M, N and O are the midpoints of CA, AB and BD.
            xm = (xc + xa) / 2.0;
            ym = (yc + ya) / 2.0;
            xn = (xa + xb) / 2.0;
            yn = (ya + yb) / 2.0;
            var xo = (xb + xd) / 2.0;
            var yo = (yb + yd) / 2.0;

            double distanceFromAToC = Math.Sqrt(((xa - xc) * (xa - xc)) + ((ya - yc) * (ya - yc)));
            // As the code computes them, distanceFromMToB holds |AB| and distanceFromBToN holds
            // |BD|. Each ratio divides by a sum of two distances, so it becomes NaN when both are
            // zero, as with three equal points in a row.
            distanceFromMToB = Math.Sqrt(((xb - xa) * (xb - xa)) + ((yb - ya) * (yb - ya)));
            distanceFromBToN = Math.Sqrt(((xd - xb) * (xd - xb)) + ((yd - yb) * (yd - yb)));
            var mbnRatio = distanceFromAToC / (distanceFromAToC + distanceFromMToB);
            var lbnRatio = distanceFromMToB / (distanceFromMToB + distanceFromBToN);
            // P divides MN, and Q divides NO, in the ratio of the adjoining chord lengths.
            xp = xm + ((xn - xm) * mbnRatio);
            yp = ym + ((yn - ym) * mbnRatio);
            xq = xn + ((xo - xn) * lbnRatio);
            yq = yn + ((yo - yn) * lbnRatio);
            proportion = 0.8;
            // Algebraically the first control point is A + 0.8·(N − P) and the second is B +
            // 0.8·(N − Q). These are the MN and NO directions moved onto A and B and scaled by the
            // proportion.
            xCenterOfBisectionControlPoint = xp + ((xn - xp) * proportion) + (xa - xp);
            yCenterOfBisectionControlPoint = yp + ((yn - yp) * proportion) + (ya - yp);
            // Example, open points (0,0), (1,1), (2,0) at index 0: N = (0.5,0.5), O = (1.5,0.5),
            // lbnRatio = 0.5, Q = (1,0.5), so the second control point is (0.6,1).
            xc1 = xq + ((xn - xq) * proportion) + (xb - xq);
            yc1 = yq + ((yn - yq) * proportion) + (yb - yq);

            // On an open curve, the first segment's first control point is A and the last
            // segment's second control point is B; the computed values at those free ends are
            // discarded.
            return new BeizerCurveSegment
            {
                StartPoint = new Point(xa, ya),
                EndPoint = new Point(xb, yb),
                FirstControlPoint = (index == 0 && !isClosedCurve) ? new Point(xa, ya) : new Point(xCenterOfBisectionControlPoint, yCenterOfBisectionControlPoint),
                SecondControlPoint = (index == points.Count - 2 && !isClosedCurve) ? new Point(xb, yb) : new Point(xc1, yc1)
            };
        }
        #endregion
    }
}
