/*
 * Keeps a UniformGrid's row count equal to the number of legend items, so each entry gets its own
 * row. The grid is captured when it loads, and a collection-change handler on the ItemsControl's
 * items is added on load and removed on unload.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxbeVel.Pmm.SpeechMappingPresentation.ViewModel.SpeechMappingLegend
{
    /// <summary>
    /// Interaction logic for SpeechMappingLegendView.xaml
    /// </summary>
    public partial class SpeechMappingLegendView : UserControl
    {
        /// <summary>
        /// Null until UniformGridLoaded runs.
        /// </summary>
        UniformGrid _uniformGrid;

        public SpeechMappingLegendView()
        {
            InitializeComponent();
        }

        private void UniformGridLoaded(object sender, RoutedEventArgs e)
        {
            _uniformGrid = (UniformGrid)sender;
            // Sets the starting row count from the items already present.
            _uniformGrid.Rows = LegendItemsControl.Items.Count;
        }

        private void ItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged += View_CollectionChanged;
        }

        /// <summary>
        /// Each load adds the handler again, so it must be removed here to avoid duplicates.
        /// </summary>
        private void ItemsControlUnLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged -= View_CollectionChanged;
        }

        private void View_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var itemCollection = sender as ItemCollection;
            // Changes arriving before the grid has loaded are skipped; the grid reads the count
            // itself when it loads.
            if (itemCollection == null || _uniformGrid == null)
            {
                return;
            }
            _uniformGrid.Rows = itemCollection.Count;
        }
    }
}
