/*
 * A column header's filter model: its filter entries, popup state and filter texts. FilterEntries
 * is applied to a log entry sequence for a named field to keep only the entries that pass that
 * column.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace NorvoVex.ViewModel
{
    public interface IColumnHeaderLocator
    {
        ObservableCollection<IFilterLocator> Filters { get; }
        bool IsHeaderPopupOpen { get; set; }
        void UpdateFilterTexts(IEnumerable<string> filterTexts);
        void AddFilterTexts(IEnumerable<string> newTexts);
        bool IsRowVisible(string value);
        bool IsFilterActive { get; }
        IEnumerable<LogEntry> FilterEntries(IEnumerable<LogEntry> les, string fieldName);

    }
}
