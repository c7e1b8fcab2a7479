using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable
{
	public partial class AidedDataTableView
	{
		UniformGrid _uniformGrid;
		public AidedDataTableView()
		{
			InitializeComponent();
		}
		private void UniformGridLoaded(object sender, RoutedEventArgs e)
		{
			_uniformGrid = (UniformGrid)sender;
			// Setting Rows to the item count gives each item its own row. The grid is assigned
			// here; a collection change arriving before this handler runs is skipped, as the
			// rows are set here from the count.
			_uniformGrid.Rows = DataItemsControl.Items.Count;
		}
		private void ItemsControlLoaded(object sender, RoutedEventArgs e)
		{
			((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged += View_CollectionChanged;
		}
		private void ItemsControlUnLoaded(object sender, RoutedEventArgs e)
		{
			((INotifyCollectionChanged)((ItemsControl)sender).Items).CollectionChanged -= View_CollectionChanged;
		}
		/// <summary>
		/// This handler keeps the row count matching the items as they are added or removed.
		/// </summary>
		void View_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var itemCollection = sender as ItemCollection;
			if (itemCollection == null || _uniformGrid == null)
			{
				return;
			}
			_uniformGrid.Rows = itemCollection.Count;
		}
	}
}
