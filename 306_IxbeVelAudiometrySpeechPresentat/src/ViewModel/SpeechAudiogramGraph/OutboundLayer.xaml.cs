/*
 * Code-behind for an external graph layer. It exposes the layers bound to its items control and
 * reports changes through that control's Items collection. The surrounding grid, not the items
 * control, serves as its drawing area.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Windows;
    using NorsaVel.GraphLibrary;

    public partial class OutBoundLayer : ExternalLayerBase
    {
        public OutBoundLayer()
        {
            InitializeComponent();
        }

        public override IEnumerable GraphLayers
        {
            get
            {
                return GraphAreaOutBound.ItemsSource;
            }
        }

        /// <summary>
        /// The grid containing the items control is returned, so layout uses the whole grid.
        /// </summary>
        public override FrameworkElement GraphArea
        {
            get { return OutboundGrid; }
        }

        public override INotifyCollectionChanged ContentChangeNotifier
        {
            get { return GraphAreaOutBound.Items; }
        }
    }
}
