/*
 * Maps data values to view coordinates on a logarithmic axis. The constructor stores min and max
 * as logarithms in the chosen base (natural by default), and Min and Max return those log values.
 * ConvertToView takes the log of a value and scales it linearly, so that min maps to 0 and max to
 * the view range. ConvertFromView reverses this with Math.Pow. There is no direction flag.
 */
using System;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace NorsaVel.GraphLibrary.Converters
{
    public class LogXGraphConverter : IGraphViewConverter
    {
        private double _viewRange;
        private double _min;
        private double _max;
        private double _logBase;

        public double ConvertFromView(double value)
        {
            // Undoes ConvertToView: with a scale of 100 and log-space min 0, view 200 gives log 2,
            // and 10^2 = 100.
            var rescaled = value / CalculateAxisScale(_viewRange) + _min;
            return Math.Pow(_logBase, rescaled);
        }

        public double AxisScale
        {
            get { return CalculateAxisScale(_viewRange); }
        }

        public double CalculateAxisScale(double viewRange)
        {
            return viewRange / Math.Max(_max - _min, 0.000001);
        }

        public double ViewRange
        {
            get { return _viewRange; }
        }

        public double Min
        {
            get { return _min; }
        }

        public double Max
        {
            get { return _max; }
        }

        public bool Equals(LogXGraphConverter other)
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
            if (!Helpers.NearlyEquals(_viewRange, other._viewRange))
            {
                return false;
            }

            return true;
        }

        public bool NearlyEquals(IGraphViewConverter other)
        {
            return Equals(other as LogXGraphConverter);
        }

        public LogXGraphConverter(double viewRange, double min, double max, double logBase = 2.718281828459045)
        {
            _viewRange = viewRange;
            _logBase = logBase;
            _min = Math.Log(min, _logBase);
            _max = Math.Log(max, _logBase);
        }

        public double ConvertToView(double value)
        {
            return ConvertToView(value, _viewRange);
        }

        public double ConvertToView(double value, double viewRange)
        {
            // With base 10, bounds 1..1000 and view range 300, the logs run 0..3 and the scale is
            // 100, so 100 maps to 2 * 100 = 200. Zero or negative values give -Infinity or NaN
            // from Math.Log.
            return (Math.Log(value, _logBase) - _min) * CalculateAxisScale(viewRange);
        }
    }
}
