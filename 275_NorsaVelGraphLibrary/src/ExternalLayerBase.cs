/*
 * Pushes axis converters from a hosting graph onto the layers that a derived control exposes.
 * SetConverters stores the caller's X and Y converters and rebuilds percentage converters from the
 * graph area's current size. It then walks GraphLayers and gives each IGraphLayer a converter pair
 * chosen by its flags. Until SetConverters runs, all four converters are NoConverter instances.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.Converters;
using System.Linq;

namespace NorsaVel.GraphLibrary
{
    public abstract class ExternalLayerBase : UserControl, IExternalLayer
    {
        public abstract IEnumerable GraphLayers { get; }

        public abstract FrameworkElement GraphArea { get; }

        public abstract INotifyCollectionChanged ContentChangeNotifier { get; }

        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();

        private IGraphViewConverter _percentageConverterX = new NoConverter();
        private IGraphViewConverter _percentageConverterY = new NoConverter();

        /// <summary>
        /// A layer flagged for percentage on an axis gets that axis's percentage converter,
        /// otherwise the caller's converter; if either chosen converter is null, the layer keeps
        /// its current converters.
        /// </summary>
        private void SetLocalConverters(IGraphLayer layer)
        {
            if (_xConverter != null && _yConverter != null)
            {
                IGraphViewConverter localConverterChosenByUserForX = layer.XAxisUsePercentageConverter ? (IGraphViewConverter)_percentageConverterX : _xConverter;
                IGraphViewConverter localConverterChosenByUserForY = layer.YAxisUsePercentageConverter ? (IGraphViewConverter)_percentageConverterY : _yConverter;

                if (localConverterChosenByUserForX != null && localConverterChosenByUserForY != null)
                {
                    layer.UpdateConverters(localConverterChosenByUserForX, localConverterChosenByUserForY);
                }
            }
        }

        private void SetConvertersOnAllLayers()
        {
            var graphLayerList = GraphLayers;
            
            if(graphLayerList != null)
            {
                // Items that are not IGraphLayer are skipped.
                foreach (var layer in graphLayerList.OfType<IGraphLayer>())
                    SetLocalConverters(layer);
            }
        }

        public void SetConverters(bool isYAxisInversed, IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            _xConverter = xConverter;
            _yConverter = yConverter;

            // ActualWidth and ActualHeight read 0 before WPF layout, so an earlier call builds
            // percentage converters on a zero size. X always passes true, where Y passes the
            // inversion flag.
            _percentageConverterX = new LinearGraphConverter(GraphArea.ActualWidth, 0, 100, true, "No debug string");
            _percentageConverterY = new LinearGraphConverter(GraphArea.ActualHeight, 0, 100, isYAxisInversed, "No debug string");

            SetConvertersOnAllLayers();
        }
    }
}
