/*
 * Abstract base for axis converters in which both ConvertToView overloads return zero and
 * ConvertFromView returns its input unchanged, while derived classes must supply AxisScale,
 * ViewRange and NearlyEquals.
 */
namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters
{
    internal abstract class GraphViewConverterContract : IGraphViewConverter
    {
        public double ConvertToView(double value)
        {
            return default(double);
        }

        public double ConvertFromView(double value)
        {
            return value;
        }

        public double ConvertToView(double value, double viewRange)
        {
            return default(double);
        }

        public abstract double AxisScale { get; }

        public abstract double ViewRange { get; }

        public abstract bool NearlyEquals(IGraphViewConverter other);
    }
}
