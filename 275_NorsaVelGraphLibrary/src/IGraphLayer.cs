/*
 * Contract for a graph layer: per-axis percentage-converter flags, a way to receive new
 * converters, and a visibility flag.
 */
namespace NorsaVel.GraphLibrary
{
    public interface IGraphLayer
    {
        bool XAxisUsePercentageConverter { get; set; }
        bool YAxisUsePercentageConverter { get; set; }
        void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter);
        bool IsVisibleShape { get; }
    }
}
