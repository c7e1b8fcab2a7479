using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// The view model of the speech result table (ResultTable) and of the graph legend
    /// (GraphLegend): the rows in their shown order, the sort order, and what the user may do with
    /// them. Changes of a single row are passed on as "Row_" + the property name with the row as
    /// sender ("Row_InResultList" when a row is added); a change of the whole list as "ResultList".
    /// </summary>
    public class SpeechResultVM : INotifyPropertyChanged, IRowCollection
    {
        private readonly ObservableCollection<SpeechRowEntry> _resultList = new ObservableCollection<SpeechRowEntry>();
        private List<SortHeaderEntry> _sortHeader = GetStoredOrderHeader(ListSortDirection.Ascending);
        private bool _canPredefinedRowsBeEdited = true;
        private bool _menuEnabled;
        private bool _isApplySettingsEnabled;
        private bool _applySettingsOn = true;
        private bool _manualEntryMode;
        private bool _isWordScoreVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<SpeechRowEntry> ResultList
        {
            get { return _resultList; }
        }

        public bool CanPredefinedRowsBeEdited
        {
            get { return _canPredefinedRowsBeEdited; }
            set { Set(ref _canPredefinedRowsBeEdited, value, "CanPredefinedRowsBeEdited"); }
        }

        /// <summary>The rows' context menus are enabled only with a connected audiometer.</summary>
        public bool MenuEnabled
        {
            get { return _menuEnabled; }
            set { Set(ref _menuEnabled, value, "MenuEnabled"); }
        }

        /// <summary>The audiometer can take a row's settings (connected, controllable, no manual entry).</summary>
        public bool IsApplySettingsEnabled
        {
            get { return _isApplySettingsEnabled; }
            set { Set(ref _isApplySettingsEnabled, value, "IsApplySettingsEnabled"); }
        }

        /// <summary>False while a word list plays: no row's settings may be applied then.</summary>
        public bool ApplySettingsOn
        {
            get { return _applySettingsOn; }
            private set { Set(ref _applySettingsOn, value, "ApplySettingsOn"); }
        }

        public bool ManualEntryMode
        {
            get { return _manualEntryMode; }
            set { Set(ref _manualEntryMode, value, "ManualEntryMode"); }
        }

        public bool IsWordScoreVisible
        {
            get { return _isWordScoreVisible; }
            private set { Set(ref _isWordScoreVisible, value, "IsWordScoreVisible"); }
        }

        #region IRowCollection

        public IEnumerable<SpeechRowEntry> Rows
        {
            get { return _resultList; }
        }

        public int Count
        {
            get { return _resultList.Count; }
        }

        public IEnumerable<SpeechRowEntry> QueryRows(Func<SpeechRowEntry, bool> predicate)
        {
            return _resultList.Where(predicate);
        }

        public void AddToRows(SpeechRowEntry row)
        {
            Attach(row);
            _resultList.Add(row);
            RaiseRowChanged(row, "InResultList");
        }

        public void RemoveFromRows(int index)
        {
            Detach(_resultList[index]);
            _resultList.RemoveAt(index);
            RaisePropertyChanged("ResultList");
        }

        #endregion

        public void ClearResultList()
        {
            foreach (var row in _resultList)
            {
                Detach(row);
            }

            _resultList.Clear();
            RaisePropertyChanged("ResultList");
        }

        /// <summary>Adds a blank row at the end unless the last row already is one.</summary>
        public void EnsureEmptyLastRow()
        {
            var lastRow = _resultList.LastOrDefault();
            if (lastRow != null && lastRow.IsBlank)
            {
                return;
            }

            var emptyRow = new SpeechRowEntry { Index = _resultList.Count, IsWordScoreVisible = IsWordScoreVisible };
            AddToRows(emptyRow);
        }

        /// <summary>
        /// The configured row order: the stored order (IndexAsc, TimeAsc), or the latest stored
        /// first (TimeDesc). Measured rows come before the predefined rows still to be measured.
        /// </summary>
        public void SetSortOptions(SortingOptions sortingOptions)
        {
            var direction = sortingOptions == SortingOptions.TimeDesc ? ListSortDirection.Descending : ListSortDirection.Ascending;
            _sortHeader = GetStoredOrderHeader(direction);
        }

        public List<SortHeaderEntry> GetSortHeader()
        {
            return _sortHeader.ToList();
        }

        public void SetWordScoreVisibility(bool isVisible)
        {
            IsWordScoreVisible = isVisible;
            foreach (var row in _resultList)
            {
                row.IsWordScoreVisible = isVisible;
            }
        }

        public void TurnOnApplySettings()
        {
            ApplySettingsOn = true;
        }

        public void TurnOffApplySettings()
        {
            ApplySettingsOn = false;
        }

        /// <summary>
        /// Brings the list into the given order and content: a row equal to the one already at its
        /// place (same measurement, predefined row and conditions) keeps its object and takes the
        /// new values, so the table keeps its selection; other places get the new row. The rows
        /// are then numbered in their shown order.
        /// </summary>
        public void UpdateChangesOnly(List<SpeechRowEntry> sortedRowEntries)
        {
            for (int i = 0; i < sortedRowEntries.Count; i++)
            {
                var newRow = sortedRowEntries[i];
                if (i < _resultList.Count)
                {
                    var oldRow = _resultList[i];
                    if (ReferenceEquals(oldRow, newRow))
                    {
                        continue;
                    }

                    if (oldRow.Equals(newRow))
                    {
                        CopyValues(newRow, oldRow);
                        continue;
                    }

                    Detach(oldRow);
                    Attach(newRow);
                    _resultList[i] = newRow;
                    continue;
                }

                Attach(newRow);
                _resultList.Add(newRow);
            }

            while (_resultList.Count > sortedRowEntries.Count)
            {
                Detach(_resultList[_resultList.Count - 1]);
                _resultList.RemoveAt(_resultList.Count - 1);
            }

            for (int i = 0; i < _resultList.Count; i++)
            {
                _resultList[i].Index = i;
                _resultList[i].IsWordScoreVisible = IsWordScoreVisible;
            }

            SpeechRowEntry.SetVisualIndexes(_resultList);
            RaisePropertyChanged("ResultList");
        }

        private static List<SortHeaderEntry> GetStoredOrderHeader(ListSortDirection direction)
        {
            return new List<SortHeaderEntry>
            {
                // measured rows (0) before predefined rows without a measurement (1)
                new SortHeaderEntry(row => row.IsMeasurement ? 0 : 1, ListSortDirection.Ascending),
                new SortHeaderEntry(SpeechRowEntry.FuncStoreIndex, direction),
                new SortHeaderEntry(SpeechRowEntry.FuncIndex, ListSortDirection.Ascending)
            };
        }

        /// <summary>The new values of a row, through the setters (so the table shows them).</summary>
        private static void CopyValues(SpeechRowEntry from, SpeechRowEntry to)
        {
            bool isRowSelected = to.IsRowSelected;
            foreach (var property in typeof(SpeechRowEntry).GetProperties())
            {
                if (property.CanWrite && property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(to, property.GetValue(from, null), null);
                }
            }

            to.IsRowSelected = isRowSelected;
        }

        private void Attach(SpeechRowEntry row)
        {
            row.PropertyChanged -= Row_PropertyChanged;
            row.PropertyChanged += Row_PropertyChanged;
        }

        private void Detach(SpeechRowEntry row)
        {
            row.PropertyChanged -= Row_PropertyChanged;
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SpeechTableHandlerBase listens for the predefined id as "Row_IdPreDefined_fk".
            var propertyName = e.PropertyName == "IdPredefined_fk" ? "IdPreDefined_fk" : e.PropertyName;
            RaiseRowChanged((SpeechRowEntry)sender, propertyName);
        }

        private void RaiseRowChanged(SpeechRowEntry row, string propertyName)
        {
            PropertyChanged?.Invoke(row, new PropertyChangedEventArgs("Row_" + propertyName));
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
