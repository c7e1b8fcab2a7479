/*
 * Contract for mapping values to view coordinates along one graph axis and back, with its scale,
 * view range and approximate comparison.
 */
namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters
{
    public interface IGraphViewConverter
    {
        double ConvertToView(double value);
        double ConvertToView(double value, double viewRange);
        double ConvertFromView(double screenCoordinate);
        double AxisScale { get; }
        double ViewRange { get; }

        bool NearlyEquals(IGraphViewConverter other);
    }
}
