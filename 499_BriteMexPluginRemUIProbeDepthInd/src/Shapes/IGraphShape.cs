/*
 * Contract for graph shapes that reposition themselves when axis converters change and that report
 * whether they are visible.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes
{
    public interface IGraphShape
    {
        void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter);
        bool IsVisibleShape { get; }
    }
}
