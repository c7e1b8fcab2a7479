using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace NorvoVex.ViewModel
{
    /// <summary>
    /// A column header with a value-list filter: one filter per distinct value of the column. A row
    /// shows while no filter is active, or when its value is one of the active ones.
    /// </summary>
    public class ColumnHeaderViewModel : IColumnHeaderLocator, INotifyPropertyChanged
    {
        private readonly IMainViewModelEvents _events;
        private bool _isHeaderPopupOpen;

        public ColumnHeaderViewModel(IMainViewModelEvents events, string header, string fieldName)
        {
            _events = events;
            Header = header;
            FieldName = fieldName;
            Filters = new ObservableCollection<IFilterLocator>();
        }

        public string Header { get; private set; }

        public string FieldName { get; private set; }

        /// <summary>
        /// The filter view shown in the header's popup.
        /// </summary>
        public object FwrkElement { get; set; }

        public ObservableCollection<IFilterLocator> Filters { get; private set; }

        public bool IsHeaderPopupOpen
        {
            get { return _isHeaderPopupOpen; }
            set
            {
                if (_isHeaderPopupOpen == value)
                {
                    return;
                }
                _isHeaderPopupOpen = value;
                RaisePropertyChanged("IsHeaderPopupOpen");
                _events.RaiseIsHeaderPopupOpenChanged(this);
            }
        }

        public bool IsFilterActive
        {
            get { return Filters.Any(f => f.IsActive); }
        }

        /// <summary>
        /// Replaces the value list; a value that was active before stays active.
        /// </summary>
        public virtual void UpdateFilterTexts(IEnumerable<string> filterTexts)
        {
            var active = new HashSet<string>(Filters.Where(f => f.IsActive).Select(f => f.FilterText));
            Filters.Clear();
            foreach (var text in filterTexts)
            {
                Filters.Add(new ColumnFilter(this, text, active.Contains(text)));
            }
        }

        public void AddFilterTexts(IEnumerable<string> newTexts)
        {
            foreach (var text in newTexts.ToList())
            {
                Filters.Add(new ColumnFilter(this, text, false));
            }
        }

        public virtual bool IsRowVisible(string value)
        {
            return !IsFilterActive || Filters.Any(f => f.IsActive && f.FilterText == value);
        }

        public IEnumerable<LogEntry> FilterEntries(IEnumerable<LogEntry> les, string fieldName)
        {
            if (!IsFilterActive)
            {
                return les;
            }
            // A null value filters as an empty text, as in MainViewModel.GetValueString.
            var getValue = LogEntry.GetFieldAccessorFromName(fieldName);
            return les.Where(l => IsRowVisible(getValue(l)?.ToString() ?? string.Empty));
        }

        /// <summary>
        /// Called by a filter of this header when its state or text changed.
        /// </summary>
        internal void OnFilterChanged()
        {
            RaisePropertyChanged("IsFilterActive");
            _events.RaiseColumnHeaderFiltersChanged();
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One filter of a column header: a text and whether it applies.
    /// </summary>
    public class ColumnFilter : IFilterLocator, INotifyPropertyChanged
    {
        private readonly ColumnHeaderViewModel _header;
        private string _filterText;
        private bool _isActive;

        public ColumnFilter(ColumnHeaderViewModel header, string filterText, bool isActive)
        {
            _header = header;
            _filterText = filterText;
            _isActive = isActive;
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                if (_filterText == value)
                {
                    return;
                }
                _filterText = value;
                RaisePropertyChanged("FilterText");
                if (_isActive)
                {
                    _header.OnFilterChanged();
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                {
                    return;
                }
                _isActive = value;
                RaisePropertyChanged("IsActive");
                _header.OnFilterChanged();
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
