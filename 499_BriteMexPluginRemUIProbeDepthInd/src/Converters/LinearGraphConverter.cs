/*
 * Maps values in the range min to max linearly onto view coordinates 0 to viewRange - 1,
 * optionally mirrored so the lowest value lands at the far end. ConvertToView first computes the
 * unmirrored coordinate, then flips it if needed; ConvertFromView inverts using the same scale.
 * The fields are readonly, and equality compares them with Helpers.NearlyEquals.
 */
using System;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters
{
    public class LinearGraphConverter : IGraphViewConverter
    {
        public double AxisScale
        {
            get { return CalculateAxisScale(_viewRange); }
        }

        private double CalculateAxisScale(double viewRange)
        {
            // The divisor is floored at 1e-06, so equal min and max do not divide by zero; for
            // example, viewRange 101, min 0 and max 50 give a scale of 2.
            return (viewRange - 1)/Math.Max(_max - _min, 1e-06);
        }

        public double ViewRange
        {
            get { return _viewRange; }
        }

        public LinearGraphConverter(double viewRange, double min, double max, bool lowestValueIsFirst, string debugString = "No debug string")
        {
            _viewRange = viewRange;
            _min = min;
            _max = max;
            _lowestValueIsFirst = lowestValueIsFirst;
            DebugString = debugString;
        }

        public double ConvertToView(double value)
        {
            return ConvertToView(value, _viewRange);
        }

        public double ConvertToView(double value, double viewRange)
        {
            double res;
            double valueCoord = ConvertToViewGivenLowestValueIsFirst(value, viewRange);

            // When mirrored, with viewRange 101 an unmirrored coordinate of 20 becomes 100 - 20 =
            // 80.
            if (_lowestValueIsFirst)
                res = valueCoord;
            else
                res = viewRange - 1 - valueCoord;

            return res;
        }

        private double ConvertToViewGivenLowestValueIsFirst(double value, double viewRange)
        {
            // A value nearly equal to max snaps exactly to the last coordinate instead of going
            // through the scale multiplication.
            if (Helpers.NearlyEquals(value, _max))
                return viewRange - 1;

            double axisScale = CalculateAxisScale(viewRange);
            return (value - _min)*axisScale;
        }

        public double ConvertFromView(double value)
        {
            if (_lowestValueIsFirst)
                return value/CalculateAxisScale(_viewRange) + _min;
            return ((value - _viewRange)/(-CalculateAxisScale(_viewRange))) + _min;
        }

        public bool Equals(LinearGraphConverter other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(other, this))
                return true;

            if (!Helpers.NearlyEquals(_min, other._min))
                return false;

            if (!Helpers.NearlyEquals(_max, other._max))
                return false;

            if (!Helpers.NearlyEquals(_viewRange, other._viewRange))
                return false;

            if (_lowestValueIsFirst != other._lowestValueIsFirst)
                return false;

            return true;
        }

        public bool NearlyEquals(IGraphViewConverter other)
        {
            // Null or any other converter type fails the as cast and gives false.
            return Equals(other as LinearGraphConverter);
        }
        public string DebugString { get; private set; }

        private readonly double _viewRange;
        private readonly double _min;
        private readonly double _max;
        private readonly bool _lowestValueIsFirst;
    }
}
