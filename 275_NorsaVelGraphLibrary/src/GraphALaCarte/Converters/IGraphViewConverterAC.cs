/*
 * Contract for mapping a data value to a view coordinate and back, exposing scale, view range and
 * a tolerant comparison.
 */
namespace NorsaVel.GraphLibrary.GraphALaCarte.Converters
{
    public interface IGraphViewConverterAC
    {
        double ConvertToView(double value);
        double ConvertToView(double value, double viewRange);
        double ConvertFromView(double screenCoordinate);
        double AxisScale { get; }
        double ViewRange { get; }
        bool NearlyEquals(IGraphViewConverterAC other);
    }
}
