/*
 * Maps X values through a fixed piecewise-linear curve before passing them to the base
 * WpfXYTransformer, so X gets non-uniform canvas spacing while Y stays linear. The constructor and
 * the XMin/XMax setters convert data values into curve space, and the getters convert them back,
 * so callers see data units. P1_2Canvas applies the forward curve before the base mapping, and
 * Canvas2_P1 applies the inverse after it. Both directions read the same static breakpoint table.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.WpfGraph;


namespace BriteMex.Plugin.Oae.UI.Te
{
    public class WpfXYPiecewiseLinearXTransformer : WpfXYTransformer
    {
        #region overrides

        /// <summary>
        /// The base class stores the X bounds in curve space, so they are converted here before
        /// they reach it.
        /// </summary>
        public WpfXYPiecewiseLinearXTransformer(double xMin, double xMax, double yMin, double yMax)
            : base(ToPiecewise(xMin), ToPiecewise(xMax), yMin, yMax)
        {
        }
        /// <summary>
        /// The base holds the curve-space bound, and FromPiecewise turns it back into data units.
        /// </summary>
        public override double XMin
        {
            get
            {
                return FromPiecewise(base.XMin);
            }
            set
            {
                base.XMin = ToPiecewise(value);
            }
        }
        public override double XMax
        {
            get
            {
                return FromPiecewise(base.XMax);
            }
            set
            {
                base.XMax = ToPiecewise(value);
            }
        }

        public override double P1_2Canvas(double x)
        {
            double pieceValue = ToPiecewise(x);
            return base.P1_2Canvas(pieceValue);
        }

        public override double Canvas2_P1(double cx)
        {
            double pieceValue = base.Canvas2_P1(cx);
            return (FromPiecewise(pieceValue));
        }

        #endregion overrides

        #region piecewise linear conversion

        /// <summary>
        /// Breakpoints as (data X, curve value). Both coordinates strictly increase, which lets
        /// either one be searched and inverted. Curve values are multiples of helperUnits (5500/30
        /// ≈ 183.33), so 800 maps to 183.33 and the last point maps 5500 to itself.
        /// </summary>
        private static Point[] pieceEndPoints = new Point[]
        {
            new Point(0, 0),
            new Point(800, 1*helperUnits),
            new Point(1200, 5*helperUnits),
            new Point(1300, 7*helperUnits),
            new Point(1700, 11*helperUnits),
            new Point(1925, 13*helperUnits),
            new Point(2000, 15*helperUnits),
            new Point(2325, 17*helperUnits),
            new Point(2800, 19*helperUnits),
            new Point(3200, 23*helperUnits),
            new Point(3800, 25*helperUnits),
            new Point(4200, 29*helperUnits),
            new Point(fullScale, fullScale),
        };

        private const double fullScale = 5500;
        private const double helperUnits = fullScale / 30;

        /// <summary>
        /// Values below 0, or at or above 5500, extrapolate the first or last segment. Any other
        /// value is interpolated between the last breakpoint at or below it and the first one above
        /// it. For example, 1000 falls between (800, 183.33) and (1200, 916.67), so the slope is
        /// 1.8333 and the result is 183.33 + 200 × 1.8333 = 550.
        /// </summary>
        private static double ToPiecewise(double linearValue)
        {
            if (linearValue < pieceEndPoints[0].X)
            {
                return InterPolate(pieceEndPoints[0], pieceEndPoints[1], linearValue);
            }

            if (linearValue >= pieceEndPoints[pieceEndPoints.Length - 1].X)
            {
                return InterPolate(pieceEndPoints[pieceEndPoints.Length - 2], pieceEndPoints[pieceEndPoints.Length - 1], linearValue);
            }

            Point startPair =
                pieceEndPoints.Reverse().First((pair) => pair.X <= linearValue);

            Point endPair =
                pieceEndPoints.First((pair) => pair.X > linearValue);

            return InterPolate(startPair, endPair, linearValue);
        }
        private static double InterPolate(Point startPoint, Point endPoint, double linearValue)
        {
            // The divisor is never zero because breakpoint X values strictly increase.
            double slope = (endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X);
            double pieceValue = (linearValue - startPoint.X) * slope + startPoint.Y;
            return (pieceValue);
        }

        /// <summary>
        /// Mirrors ToPiecewise but searches breakpoints by curve value, so 550 maps back to 1000.
        /// </summary>
        private double FromPiecewise(double pieceValue)
        {
            if (pieceValue < pieceEndPoints[0].Y)
            {
                return InterPolateInverse(pieceEndPoints[0], pieceEndPoints[1], pieceValue);
            }

            if (pieceValue >= pieceEndPoints[pieceEndPoints.Length - 1].Y)
            {
                return InterPolateInverse(pieceEndPoints[pieceEndPoints.Length - 2], pieceEndPoints[pieceEndPoints.Length - 1], pieceValue);
            }

            Point startPair =
                pieceEndPoints.Reverse().First((pair) => pair.Y <= pieceValue);

            Point endPair =
                pieceEndPoints.First((pair) => pair.Y > pieceValue);
            return InterPolateInverse(startPair, endPair, pieceValue);


        }

        private static double InterPolateInverse(Point startPoint, Point endPoint, double pieceValue)
        {
            // The reciprocal slope of the same segment, so each segment inverts exactly.
            double iSlope = (endPoint.X - startPoint.X) / (endPoint.Y - startPoint.Y);
            return (pieceValue - startPoint.Y) * iSlope + startPoint.X;
        }
        #endregion piecewise linear conversion
    }
}
