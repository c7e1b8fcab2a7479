/*
 * Orders ListView items by the text in one sub-item column, so an instance can be set as a
 * ListView's item sorter. Compare pulls the column text from each item, using an empty string when
 * the column is missing, picks a comparison and negates it for descending order. Subclasses
 * override OnCompare to change how two non-empty texts are ordered.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;

namespace BriteMex.Plugin.Aud.UI
{
    public class ListViewTextSort: IComparer
    {
        private int m_column;
        private bool m_ascending;
        public ListViewTextSort(int sortColumn, bool ascending)
        {
            m_column = sortColumn;
            m_ascending = ascending;
        }
        public int Compare(object lhs, object rhs)
        {
            ListViewItem itemLhs = lhs as ListViewItem;
            ListViewItem itemRhs = rhs as ListViewItem;
            // Arguments that are not ListViewItems compare as equal.
            if(itemLhs == null || itemRhs == null) 
                return 0;
            ListViewItem.ListViewSubItemCollection sublhs = itemLhs.SubItems;
            ListViewItem.ListViewSubItemCollection subrhs = itemRhs.SubItems;
            // An item with too few sub-items counts as empty; for example, column 3 on an item
            // with 2 sub-items gives "".
            string textLhs = sublhs.Count > m_column ? sublhs[m_column].Text : string.Empty;
            string textRhs = subrhs.Count > m_column ? subrhs[m_column].Text : string.Empty;
            int result=0;
            // Empty texts skip OnCompare, so overrides only ever receive non-empty strings, and
            // the empty side sorts first.
            if (textLhs.Length==0 || textRhs.Length==0)
            {
                result = textLhs.CompareTo(textRhs);
            }
            else
            {
                result = OnCompare(textLhs, textRhs);
            }
            if(!m_ascending)
                result = -result;
            return result;
        }
        protected virtual int OnCompare(string lhs, string rhs)
        {
            // Case-sensitive comparison under the invariant culture, so the order does not depend
            // on the machine's locale.
            return string.Compare(lhs, rhs, false, CultureInfo.InvariantCulture);
        }
    }
}
