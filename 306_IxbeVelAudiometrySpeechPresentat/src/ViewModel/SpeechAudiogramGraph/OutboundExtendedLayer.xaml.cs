/*
 * Code-behind for an external graph layer. It hands its XAML items control to the graph as both
 * the drawing area and the source of layers. Changes to the control's Items collection are what
 * signal the graph to refresh.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Windows;
    using NorsaVel.GraphLibrary;

    public partial class OutBoundExtendedLayer : ExternalLayerBase
    {
        public OutBoundExtendedLayer()
        {
            InitializeComponent();
        }

        public override IEnumerable GraphLayers
        {
            get
            {
                return GraphAreaOutBoundExtended.ItemsSource;
            }
        }

        /// <summary>
        /// The items control itself is the area, whereas OutBoundLayer returns its surrounding
        /// grid.
        /// </summary>
        public override FrameworkElement GraphArea
        {
            get { return GraphAreaOutBoundExtended; }
        }

        /// <summary>
        /// Items implements INotifyCollectionChanged, so adding or removing items raises the
        /// notification.
        /// </summary>
        public override INotifyCollectionChanged ContentChangeNotifier
        {
            get { return GraphAreaOutBoundExtended.Items; }
        }
    }
}
