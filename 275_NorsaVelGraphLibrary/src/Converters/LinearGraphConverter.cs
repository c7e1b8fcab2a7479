/*
 * Maps data values on one axis linearly to view coordinates and back, from a min, a max, a view
 * range and a direction flag. The scale is always derived as view range divided by the data span,
 * and GetConverterFromAxisScale works backwards from a scale to the view range that yields it.
 * When the axis is not inversed, ConvertToView flips the result so max lands at 0 and min at the
 * view range, and ConvertFromView undoes the same flip. Equals compares bounds, scale, range and
 * flag within Helpers.NearlyEquals tolerance.
 */
using System;
using System.Diagnostics;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace NorsaVel.GraphLibrary.Converters
{
    [DebuggerDisplay("{DebuggerDisplayString}")]
    public class LinearGraphConverter : IGraphViewConverter
    {
        private readonly double _viewRange;
        private readonly bool _isAxisInversed;
        private readonly double _min;
        private readonly double _max;

        public double ViewRange
        {
            get { return _viewRange; }
        }

        public double ConvertFromView(double value)
        {
            double convertred;

            if (_isAxisInversed)
            {
                convertred = value / AxisScale + _min;
            }
            else
            {
                // Inverse of the flipped mapping: with view range 200, min 0 and max 100 (scale
                // 2), view 150 gives (150 - 200) / -2 + 0 = 25.
                convertred = (value - _viewRange) / -AxisScale + _min;
            }

            return convertred;
        }

        public bool Equals(LinearGraphConverter other)
        {
            if (other == null)
            {
                return false;
            }
            if (other == this)
            {
                return true;
            }
            if (!Helpers.NearlyEquals(_min, other._min))
            {
                return false;
            }
            if (!Helpers.NearlyEquals(_max, other._max))
            {
                return false;
            }
            if (!Helpers.NearlyEquals(AxisScale, other.AxisScale))
            {
                return false;
            }
            if (!Helpers.NearlyEquals(_viewRange, other._viewRange))
            {
                return false;
            }
            if (_isAxisInversed != other._isAxisInversed)
            {
                return false;
            }

            return true;
        }

        public bool NearlyEquals(IGraphViewConverter other)
        {
            return Equals(other as LinearGraphConverter);
        }

        public double AxisScale
        {
            get { return CalculateAxisScale(_viewRange); }
        }

        private double CalculateAxisScale(double viewRange)
        {
            // The span is clamped to 0.000001, so equal or reversed bounds give a huge scale
            // rather than a division by zero; for example, min = max = 5 with view range 100 gives
            // a scale of 1e8.
            return viewRange / Math.Max(_max - _min, 0.000001);
        }

        public LinearGraphConverter(double viewRange, double min, double max, bool isAxisInversed, string debugString = "No debug string")
        {
            _viewRange = viewRange;
            _min = min;
            _max = max;
            _isAxisInversed = isAxisInversed;
            DebugString = debugString;
        }

        public static LinearGraphConverter GetConverterFromAxisScale(double axisScale, double min, double max, bool isAxisInversed, string debugString = "No debug string")
        {
            return new LinearGraphConverter(CalculateViewRange(axisScale, min, max), min, max, isAxisInversed, debugString);
        }

        private static double CalculateViewRange(double axisScale, double xMin, double xMax)
        {
            // Uses the same clamp as CalculateAxisScale, so a converter built here reports the
            // requested scale back: scale 2 over 0..100 gives view range 200.
            return axisScale * Math.Max(xMax - xMin, 0.000001);
        }

        public double ConvertToView(double value)
        {
            return ConvertToView(value, _viewRange);
        }

        /// <summary>
        /// Uses the passed view range, not the stored one, for both the scale and the snap at max.
        /// </summary>
        public double ConvertToView(double value, double viewRange)
        {
            double convertred;
            var lowestValueFirst = ConvertToViewGivenLowestValueIsFirst(value, viewRange);

            if (_isAxisInversed)
            {
                convertred = lowestValueFirst;
            }
            else
            {
                // Non-inversed axes count from the far end: 25 on 0..100 with range 200 gives 200
                // - 50 = 150.
                convertred = viewRange - lowestValueFirst;
            }

            return convertred;
        }

        private double ConvertToViewGivenLowestValueIsFirst(double value, double viewRange)
        {
            // A value matching max returns the range exactly, so max lands on the view edge
            // without going through the scale multiply.
            if (Helpers.NearlyEquals(value, _max))
            {
                return viewRange;
            }

            var axisScale = CalculateAxisScale(viewRange);
            return (value - _min) * axisScale;
        }

        public string DebugString { get; private set; }

        /// <summary>
        /// Text shown by the DebuggerDisplay attribute on the class; DebugString is not part of it.
        /// </summary>
        public string DebuggerDisplayString
        {
            get { return $"Min: {_min}. Max: {_max}. ViewRange: {ViewRange}. IsAxisInversed: {_isAxisInversed}."; }
        }
    }
}
