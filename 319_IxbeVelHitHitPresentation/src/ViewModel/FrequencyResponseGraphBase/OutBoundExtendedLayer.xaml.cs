/*
 * External graph layer backed by the named items control GraphAreaOutBoundExtended: the control's
 * ItemsSource serves as the layers, the control itself as the drawing area, and its Items
 * collection as the change notifier.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

using NorsaVel.GraphLibrary;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraphBase
{
    public partial class OutBoundExtendedLayer : ExternalLayerBase
    {
        public OutBoundExtendedLayer()
        {
            InitializeComponent();
        }

        public override IEnumerable GraphLayers
        {
            get { return GraphAreaOutBoundExtended.ItemsSource; }
        }
        public override FrameworkElement GraphArea
        {
            get { return GraphAreaOutBoundExtended; }
        }

        public override INotifyCollectionChanged ContentChangeNotifier
        {
            get { return GraphAreaOutBoundExtended.Items; }
        }
    }
}
