using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// The QuickSIN result table: a fixed number of rows, row n (zero-based index n - 1) showing
	/// the stored test with test number n. Like the LIPread table, the selection is kept in the
	/// rows' IsSelected marks, and the events carry the zero-based row index. A selection made by
	/// the user raises SelectedRowHasChanged (not while a test is underway); one made through the
	/// Possibly* methods does not, since the view updates the score control itself then.
	/// </summary>
	public partial class QuickSINTable : BriteMex.MeasureControl.MeasureControl
	{
		/// <summary>
		/// The number of tests the table holds; a full table takes no new test.
		/// </summary>
		internal const int NumberOfRows = 8;

		private static readonly DependencyProperty TableItemsProperty =
			DependencyProperty.Register("TableItems", typeof(ObservableCollection<TableItem>), typeof(QuickSINTable));

		public QuickSINTable()
		{
			InitializeComponent();
			var tableItems = new ObservableCollection<TableItem>();
			for (int rowNumber = 1; rowNumber <= NumberOfRows; rowNumber++)
			{
				tableItems.Add(new TableItem { RowNumber = rowNumber });
			}
			TableItems = tableItems;
		}

		public ObservableCollection<TableItem> TableItems
		{
			get { return (ObservableCollection<TableItem>)GetValue(TableItemsProperty); }
			set { SetValue(TableItemsProperty, value); }
		}

		public TableItem this[int index]
		{
			get { return TableItems[index]; }
		}

		internal int Length
		{
			get { return TableItems.Count; }
		}

		/// <summary>
		/// The test number (row number) of the selected row, or null.
		/// </summary>
		internal int? SelectedTestNumber
		{
			get
			{
				var selected = TableItems.FirstOrDefault(item => item.IsSelected);
				return selected == null ? (int?)null : selected.RowNumber;
			}
		}

		internal bool IsFull()
		{
			return TableItems.All(item => item.HasData);
		}

		/// <summary>
		/// When allowed to move the selection: selects the last row with a test, or the first row
		/// when there is none.
		/// </summary>
		internal void PossiblySelectFirstOrLastTakenRow(bool mayChangeSelection)
		{
			if (!mayChangeSelection)
				return;
			var lastTaken = TableItems.LastOrDefault(item => item.HasData);
			SelectRow(lastTaken != null ? lastTaken : TableItems[0]);
		}

		/// <summary>
		/// Selects the first row without a test, where the test being played will be stored; with
		/// a full table the selection is left.
		/// </summary>
		internal void PossiblySelectLowestFreeRow()
		{
			var lowestFree = TableItems.FirstOrDefault(item => !item.HasData);
			if (lowestFree != null)
				SelectRow(lowestFree);
		}

		/// <summary>
		/// CommentCanBeEdited depends on WPFQuickSINView.IsATestUnderway, which raises no change
		/// of its own.
		/// </summary>
		internal void PossiblyChangeCommentCanBeEdited()
		{
			foreach (var item in TableItems)
			{
				item.PossiblyChangeCommentCanBeEdited();
			}
		}

		public event EventHandler<EventArgs<int>> CommentChangedEvent;
		public event EventHandler<EventArgs<int>> DeleteTestEvent;
		public event EventHandler<EventArgs<int>> InsertDefaultCommentEvent;
		public event EventHandler SelectedRowHasChanged;

		private void SelectRow(TableItem tableItem)
		{
			foreach (var item in TableItems)
			{
				item.IsSelected = item == tableItem;
			}
		}

		private void MarkSelectedItem(TableItem tableItem)
		{
			if (tableItem == null || tableItem.IsSelected || WPFQuickSINView.IsATestUnderway)
				return;
			SelectRow(tableItem);
			var handler = SelectedRowHasChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void Raise(EventHandler<EventArgs<int>> handler, TableItem tableItem)
		{
			if (handler != null && tableItem != null)
				handler(this, new EventArgs<int>(tableItem.RowNumber - 1));
		}

		/// <summary>
		/// The ListBox selection only signals a click; it is reset so a later click on the same
		/// row is seen again.
		/// </summary>
		private void theTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (theTable.SelectedItems.Count > 0)
				MarkSelectedItem(theTable.SelectedItems[0] as TableItem);
			theTable.SelectedIndex = -1;
		}

		private void commentBox_GotFocus(object sender, RoutedEventArgs e)
		{
			var commentBox = sender as TextBox;
			if (commentBox != null)
				MarkSelectedItem(commentBox.DataContext as TableItem);
		}

		/// <summary>
		/// The comment is reported once the box is left, for the row the box belongs to.
		/// </summary>
		private void commentBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var commentBox = sender as TextBox;
			if (commentBox != null)
				Raise(CommentChangedEvent, commentBox.DataContext as TableItem);
		}

		private void MenuItemDeleteTestClick(object sender, RoutedEventArgs e)
		{
			Raise(DeleteTestEvent, ((MenuItem)sender).Tag as TableItem);
		}

		private void MenuItemInsertDefaultCommentClick(object sender, RoutedEventArgs e)
		{
			Raise(InsertDefaultCommentEvent, ((MenuItem)sender).Tag as TableItem);
		}
	}
}
