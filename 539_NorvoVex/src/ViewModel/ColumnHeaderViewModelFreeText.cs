using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoVex.ViewModel
{
    /// <summary>
    /// A column header filtered by typed text: a row shows when its value contains an active text,
    /// ignoring case.
    /// </summary>
    public class ColumnHeaderViewModelFreeText : ColumnHeaderViewModel
    {
        public ColumnHeaderViewModelFreeText(IMainViewModelEvents events, string header, string fieldName)
            : base(events, header, fieldName)
        {
            Filters.Add(new ColumnFilter(this, string.Empty, false));
        }

        /// <summary>
        /// The text typed in the filter view; an empty text filters nothing.
        /// </summary>
        public string FilterText
        {
            get { return Filters.Count > 0 ? Filters[0].FilterText : string.Empty; }
            set
            {
                var filter = (ColumnFilter)Filters[0];
                filter.FilterText = value;
                filter.IsActive = !string.IsNullOrEmpty(value);
                RaisePropertyChanged("FilterText");
            }
        }

        /// <summary>
        /// Saved texts replace the typed one; each applies.
        /// </summary>
        public override void UpdateFilterTexts(IEnumerable<string> filterTexts)
        {
            Filters.Clear();
            foreach (var text in filterTexts)
            {
                Filters.Add(new ColumnFilter(this, text, !string.IsNullOrEmpty(text)));
            }
            if (Filters.Count == 0)
            {
                Filters.Add(new ColumnFilter(this, string.Empty, false));
            }
            RaisePropertyChanged("FilterText");
        }

        public override bool IsRowVisible(string value)
        {
            return !IsFilterActive
                || Filters.Any(f => f.IsActive && value.IndexOf(f.FilterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
