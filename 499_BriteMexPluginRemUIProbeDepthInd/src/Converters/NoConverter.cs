/*
 * Identity converter: values pass through unchanged in both directions, with a fixed scale and
 * view range of 1 and Min and Max of 0 and 1. UIElementShape starts with it until real converters
 * arrive.
 */
namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters
{
    public sealed class NoConverter : IGraphViewConverter
    {
        public double ConvertToView(double value)
        {
            return ConvertToView(value, ViewRange);
        }

        public double ConvertToView(double value, double viewRange)
        {
            return value;
        }

        public double ConvertFromView(double value)
        {
            return value;
        }

        public double AxisScale
        {
            get { return 1; }
        }

        public double Min
        {
            get { return 0; }
        }

        public double Max
        {
            get { return 1; }
        }

        public double ViewRange
        {
            get { return 1; }
        }

        /// <summary>
        /// Any two instances count as equal, since the class holds no state.
        /// </summary>
        public bool NearlyEquals(IGraphViewConverter other)
        {
            var p = other as NoConverter;
            if (p == null)
                return false;

            return true;
        }
    }
}
