namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for RearLegendView.xaml.
    /// </summary>
    public partial class RearLegendView : UserControl
    {
        private UniformGrid _uniformGrid;

        public RearLegendView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid gets as many rows as the list has items, so each legend line has its own row.
        /// </summary>
        private void UniformGridLoaded(object sender, RoutedEventArgs e)
        {
            _uniformGrid = (UniformGrid)sender;
            _uniformGrid.Rows = PmmItemsControl.Items.Count;
        }

        /// <summary>
        /// The handler is attached on Loaded and removed on Unloaded, so a view that is unloaded
        /// and then loaded again does not get a second handler.
        /// </summary>
        private void ItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            var ic = (ItemsControl)sender;
            ((INotifyCollectionChanged)ic.Items).CollectionChanged += View_CollectionChanged;
        }

        private void ItemsControlUnLoaded(object sender, RoutedEventArgs e)
        {
            var ic = (ItemsControl)sender;
            ((INotifyCollectionChanged)ic.Items).CollectionChanged -= View_CollectionChanged;
        }

        /// <summary>
        /// _uniformGrid is set only when the panel has loaded; a change to the list before that
        /// is skipped here, as UniformGridLoaded sets the rows from the count when it loads.
        /// </summary>
        private void View_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!(sender is ItemCollection collection))
            {
                return;
            }

            if (_uniformGrid == null)
            {
                return;
            }

            _uniformGrid.Rows = collection.Count;
        }
    }
}
