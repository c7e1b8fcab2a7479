/*
 * Keeps the legend's UniformGrid row count equal to the number of legend items. The grid takes the
 * item count when it loads. While the ItemsControl is loaded, its item collection's
 * CollectionChanged handler resets Rows after each change, giving one item per row.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend {
    /// <summary>
    /// Interaction logic for FreeStyleLegendView.xaml
    /// </summary>
    public partial class FreeStyleLegendView {
        private UniformGrid _uniformGrid;
        public FreeStyleLegendView() {
            InitializeComponent();
        }

        void UniformGridLoaded(object sender, RoutedEventArgs e) {
            _uniformGrid = ((UniformGrid) sender);
            _uniformGrid.Rows = ItemsControls.Items.Count;
        }

        private void ItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged += View_CollectionChanged;
        }
        private void ItemsControlUnLoaded(object sender, RoutedEventArgs e)
        {
            ((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged -= View_CollectionChanged;
        }


        private void View_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var newItems = sender as ItemCollection;
            if (newItems == null) {
                return;
            }
            // The grid may not be loaded yet; UniformGridLoaded sets the rows once it is.
            if (_uniformGrid == null) {
                return;
            }
            _uniformGrid.Rows = newItems.Count;
        }
    }
}
