/*
 * Linear axis mapping that takes its scale directly instead of deriving it from a data span, so it
 * keeps no max. With lowestValuefirst set, min maps to 0 and positions grow along the view;
 * otherwise positions are measured back from the view range. ConvertFromView always inverts with
 * the stored view range, so output from the two-argument ConvertToView round-trips only when that
 * call used the same range.
 */
namespace NorsaVel.GraphLibrary.GraphALaCarte.Converters
{
    public class LinearGraphScaleConverter : IGraphViewConverterAC
    {
        private readonly double _viewRange;
        private readonly bool _lowestValuefirst;
        private readonly double _min;
        private readonly double _axisScale;

        public double AxisScale
        {
            get { return _axisScale; }
        }

        public double ViewRange
        {
            get { return _viewRange; }
        }

        public LinearGraphScaleConverter(double viewRange, double axisScale, double min, bool lowestValuefirst, string debugString = "No debug string")
        {
            _min = min;
            _viewRange = viewRange;
            _lowestValuefirst = lowestValuefirst;
            _axisScale = axisScale;
            DebugString = debugString;
        }

        public double ConvertToView(double value)
        {
            return ConvertToView(value, _viewRange);
        }

        public double ConvertToView(double value, double viewRange)
        {
            double convertred;

            if (_lowestValuefirst)
            {
                convertred = (value - _min) * _axisScale;
            }
            else
            {
                // With view range 100, scale 2 and min 10, value 30 gives (30 - 10) * -2 + 100 =
                // 60.
                convertred = (value - _min) * -_axisScale + viewRange;
            }

            return convertred;
        }

        public double ConvertFromView(double value)
        {
            double convertred;

            if (_lowestValuefirst)
            {
                convertred = value / _axisScale + _min;
            }
            else
            {
                // Reverses the same case: (60 - 100) / -2 + 10 = 30. A zero scale makes these
                // divisions give infinity or NaN.
                convertred = (value - _viewRange) / -_axisScale + _min;
            }

            return convertred;
        }

        /// <summary>
        /// Compares min, scale, range and direction within Helpers.NearlyEquals tolerance;
        /// DebugString is not compared.
        /// </summary>
        public bool Equals(LinearGraphScaleConverter other)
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
            if (!Helpers.NearlyEquals(_axisScale, other._axisScale))
            {
                return false;
            }
            if (!Helpers.NearlyEquals(_viewRange, other._viewRange))
            {
                return false;
            }
            if (_lowestValuefirst != other._lowestValuefirst)
            {
                return false;
            }

            return true;
        }

        public bool NearlyEquals(IGraphViewConverterAC other)
        {
            return Equals(other as LinearGraphScaleConverter);
        }

        public string DebugString { get; private set; }
    }
}
