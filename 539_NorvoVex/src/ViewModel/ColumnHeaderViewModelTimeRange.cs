using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NorvoVex.ViewModel
{
    /// <summary>
    /// A column header filtered by a time range: the first filter is the earliest time shown, the
    /// second the latest. Each applies when it has a text.
    /// </summary>
    public class ColumnHeaderViewModelTimeRange : ColumnHeaderViewModel
    {
        public ColumnHeaderViewModelTimeRange(IMainViewModelEvents events, string header, string fieldName)
            : base(events, header, fieldName)
        {
            Filters.Add(new ColumnFilter(this, string.Empty, false));
            Filters.Add(new ColumnFilter(this, string.Empty, false));
        }

        public string From
        {
            get { return Filters[0].FilterText; }
            set { SetBound(0, value, "From"); }
        }

        public string To
        {
            get { return Filters[1].FilterText; }
            set { SetBound(1, value, "To"); }
        }

        private void SetBound(int index, string value, string propertyName)
        {
            var filter = (ColumnFilter)Filters[index];
            filter.FilterText = value;
            filter.IsActive = !string.IsNullOrEmpty(value);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Saved texts are From and To, in that order.
        /// </summary>
        public override void UpdateFilterTexts(IEnumerable<string> filterTexts)
        {
            var texts = filterTexts.ToList();
            From = texts.Count > 0 ? texts[0] : string.Empty;
            To = texts.Count > 1 ? texts[1] : string.Empty;
        }

        public override bool IsRowVisible(string value)
        {
            if (Filters[0].IsActive && Compare(value, From) < 0)
            {
                return false;
            }
            return !Filters[1].IsActive || Compare(value, To) <= 0;
        }

        /// <summary>
        /// Compares as times where both texts read as one, else as plain text.
        /// </summary>
        private static int Compare(string time, string bound)
        {
            DateTime t, b;
            if (DateTime.TryParse(time, CultureInfo.CurrentCulture, DateTimeStyles.None, out t)
                && DateTime.TryParse(bound, CultureInfo.CurrentCulture, DateTimeStyles.None, out b))
            {
                return t.CompareTo(b);
            }
            return string.CompareOrdinal(time, bound);
        }
    }
}
