/*
 * An abstract IGraphLayer base whose members do nothing: the shape is never visible, both
 * percentage flags read false and ignore writes, and converter updates are dropped.
 */
using NorsaVel.GraphLibrary.Converters;

namespace NorsaVel.GraphLibrary
{
    internal abstract class IGraphLayerContract : IGraphLayer
    {
        public bool IsVisibleShape => false;

        public bool XAxisUsePercentageConverter
        {
            get { return false; }
            set { }
        }

        public bool YAxisUsePercentageConverter
        {
            get { return false; }
            set { }
        }

        void IGraphLayer.UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
        }
    }
}
