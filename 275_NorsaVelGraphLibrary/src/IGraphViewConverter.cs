/*
 * Axis mapping contract between data values and view coordinates, implemented here by the linear,
 * logarithmic and identity converters.
 */
namespace NorsaVel.GraphLibrary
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
