/*
 * The saved filter set as an XML-serializable tree: one entry per column that has filters. The
 * column name is written as an attribute, and the column's filter texts are written as an array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorvoVex.ViewModel
{

    public class AllActiveColumns
    {

        public AllActiveColumns()
        {
            ActiveFilterColumns = new List<FilterColumn>();
        }

        public List<FilterColumn> ActiveFilterColumns { get; set; }
    }

    public class FilterColumn
    {
        [XmlAttribute()]
        public string ColumnHeaderName { get; set; }

        [XmlArray()]
        public List<string> ActiveFilters { get; set; }

        public FilterColumn()
        {
            ActiveFilters = new List<string>();
        }

    }
}
