/*
 * Gives IGraphShape a base whose converter update does nothing and whose shape reports itself as
 * not visible; UpdateConverters is reachable only through the interface.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes
{
    internal abstract class IGraphShapeContract : IGraphShape
    {
        #region IGraphShape Members

        void IGraphShape.UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
        }

        public bool IsVisibleShape
        {
            get { return false; }
        }

        #endregion
    }
}
