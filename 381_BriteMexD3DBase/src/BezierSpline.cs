/*
 * Computes the two Bezier control points of each segment of a smooth curve through given knots,
 * for drawing with Direct2D. The open and closed cases both set up a linear system in the first
 * control points, one row per segment. Each system is solved once for X and once for Y, and each
 * second control point is derived from the first control point next to it so that the tangent is
 * continuous at every knot. Every resulting point is shifted by D2DUtility.D2DOffset.
 */
using System;
using System.Drawing;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.D3DBase
{
    /// <summary>
    /// The control points of a smooth Bezier spline through given points (continuous first and
    /// second derivatives), for open curves and for closed ones.
    /// </summary>
    public static class BezierSpline
    {
        /// <summary>
        /// For an open curve through n knots: segment i runs from knot i to knot i+1 with control
        /// points firstControlPoints[i] and secondControlPoints[i]. For a closed curve: segment i
        /// runs from knot i to knot i+1 (the last back to knot 0) with firstControlPoints[i] and
        /// secondControlPoints[i+1] (secondControlPoints[0] for the last).
        /// </summary>
        public static void GetCurveControlPoints(Point[] knots, out Point2F[] firstControlPoints, out Point2F[] secondControlPoints, bool closed)
        {
            if (knots == null)
                throw new ArgumentNullException("knots");
            if (closed)
                GetClosedCurveControlPoints(knots, out firstControlPoints, out secondControlPoints);
            else
                GetOpenCurveControlPoints(knots, out firstControlPoints, out secondControlPoints);
        }

        private static void GetOpenCurveControlPoints(Point[] knots, out Point2F[] first, out Point2F[] second)
        {
            int n = knots.Length - 1;
            // n counts segments, so fewer than two knots, including an empty array, is rejected.
            if (n < 1)
                throw new ArgumentException("At least two knots are needed.", "knots");
            first = new Point2F[n];
            second = new Point2F[n];
            if (n == 1)
            {
                // A straight line: the control points divide it in three.
                float x = (2 * knots[0].X + knots[1].X) / 3f;
                float y = (2 * knots[0].Y + knots[1].Y) / 3f;
                first[0] = Offset(x, y);
                // 2*x - knots[0] equals (knots[0] + 2*knots[1]) / 3; for example, knots (0,0) and
                // (3,6) give a first point of (1,2) and a second point of (2,4).
                second[0] = Offset(2 * x - knots[0].X, 2 * y - knots[0].Y);
                return;
            }
            // a, b and c are each row's coefficients left of, on and right of the diagonal; a[0]
            // and c[n-1] are zero because the first and last rows have no neighbour on that side.
            // Interior rows read first[i-1] + 4 first[i] + first[i+1] = 4 knot i + 2 knot i+1,
            // while the first and last rows carry the end conditions.
            var a = new double[n];
            var b = new double[n];
            var c = new double[n];
            var rhsX = new double[n];
            var rhsY = new double[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = i == 0 ? 0 : 1;
                c[i] = i == n - 1 ? 0 : 1;
                b[i] = i == 0 ? 2 : (i == n - 1 ? 3.5 : 4);
                if (i == 0)
                {
                    rhsX[i] = knots[0].X + 2.0 * knots[1].X;
                    rhsY[i] = knots[0].Y + 2.0 * knots[1].Y;
                }
                else if (i == n - 1)
                {
                    rhsX[i] = (8.0 * knots[n - 1].X + knots[n].X) / 2;
                    rhsY[i] = (8.0 * knots[n - 1].Y + knots[n].Y) / 2;
                }
                else
                {
                    rhsX[i] = 4.0 * knots[i].X + 2.0 * knots[i + 1].X;
                    rhsY[i] = 4.0 * knots[i].Y + 2.0 * knots[i + 1].Y;
                }
            }
            // The X and Y systems share their coefficients and differ only in their right-hand
            // sides, so the same a, b and c are solved once per axis.
            double[] x1 = Tridiagonal.Solve(a, b, c, rhsX);
            double[] y1 = Tridiagonal.Solve(a, b, c, rhsY);
            for (int i = 0; i < n; i++)
            {
                first[i] = Offset(x1[i], y1[i]);
                // Knot i+1 is the midpoint of second[i] and first[i+1], which gives the smooth
                // join. The last segment has no following first point, so its second point lies
                // halfway between the end knot and its own first point.
                if (i < n - 1)
                    second[i] = Offset(2 * knots[i + 1].X - x1[i + 1], 2 * knots[i + 1].Y - y1[i + 1]);
                else
                    second[i] = Offset((knots[n].X + x1[n - 1]) / 2, (knots[n].Y + y1[n - 1]) / 2);
            }
        }

        private static void GetClosedCurveControlPoints(Point[] knots, out Point2F[] first, out Point2F[] second)
        {
            int n = knots.Length;
            if (n <= 2)
                throw new ArgumentException("A closed curve needs at least three knots.", "knots");
            var a = new double[n];
            var b = new double[n];
            var c = new double[n];
            var rhsX = new double[n];
            var rhsY = new double[n];
            for (int i = 0; i < n; i++)
            {
                // Every row, the first and last included, has the interior form with indices
                // wrapping round, which is why the cyclic solver gets 1 for the two terms that
                // join the last row to the first.
                a[i] = 1;
                b[i] = 4;
                c[i] = 1;
                int j = (i == n - 1) ? 0 : i + 1;
                rhsX[i] = 4.0 * knots[i].X + 2.0 * knots[j].X;
                rhsY[i] = 4.0 * knots[i].Y + 2.0 * knots[j].Y;
            }
            double[] x1 = Cyclic.Solve(a, b, c, 1, 1, rhsX);
            double[] y1 = Cyclic.Solve(a, b, c, 1, 1, rhsY);
            first = new Point2F[n];
            second = new Point2F[n];
            for (int i = 0; i < n; i++)
            {
                first[i] = Offset(x1[i], y1[i]);
                // Mirroring first[i] about knot i gives the control point that ends the segment
                // arriving at knot i, so it belongs to the previous segment, not to segment i.
                second[i] = Offset(2 * knots[i].X - x1[i], 2 * knots[i].Y - y1[i]);
            }
        }

        private static Point2F Offset(double x, double y)
        {
            // The offset is added only here, after all the arithmetic, so the mirrored points
            // above are computed from unshifted values.
            return new Point2F((float)x + D2DUtility.D2DOffset, (float)y + D2DUtility.D2DOffset);
        }
    }
}
