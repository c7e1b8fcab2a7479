using System;
using System.Collections;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Sorts a list view by the column clicked: each column has its comparer type, made with the
    /// column and the direction (as ListViewTextSort(int, bool)); a second click on the same column
    /// turns the direction.
    /// </summary>
    public class ListViewSortManager
    {
        private readonly ListView listView;
        private readonly Type[] comparerTypes;
        private int sortColumn = -1;
        private bool ascending = true;

        public ListViewSortManager(ListView listView, Type[] comparerTypes)
        {
            this.listView = listView;
            this.comparerTypes = comparerTypes;
            listView.ColumnClick += ListView_ColumnClick;
        }

        /// <summary>
        /// Sorts by the column in the direction given; a column without a comparer type is left
        /// unsorted.
        /// </summary>
        private void Sort(int column, bool sortAscending)
        {
            if (column < 0 || column >= comparerTypes.Length || comparerTypes[column] == null)
                return;
            sortColumn = column;
            ascending = sortAscending;
            listView.ListViewItemSorter = (IComparer)Activator.CreateInstance(comparerTypes[column], column, sortAscending);
            listView.Sort();
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Sort(e.Column, e.Column == sortColumn ? !ascending : true);
        }
    }
}
