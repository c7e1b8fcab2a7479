/*
 * Contract for a layer that is given both axis converters plus Y inversion, and that reports
 * content changes.
 */
using System.Collections.Specialized;

namespace NorsaVel.GraphLibrary
{
    public interface IExternalLayer
    {
        void SetConverters(bool isYAxisInversed, IGraphViewConverter xConverter, IGraphViewConverter yConverter);
        INotifyCollectionChanged ContentChangeNotifier { get; }
    }
}
