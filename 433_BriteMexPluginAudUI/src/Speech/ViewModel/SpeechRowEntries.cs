using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// A list of speech result rows that is not shown in a table (the predefined rows are worked
    /// out in one before they are sorted).
    /// </summary>
    public class SpeechRowEntries : IRowCollection
    {
        private readonly ObservableCollection<SpeechRowEntry> _rows;

        public SpeechRowEntries(ObservableCollection<SpeechRowEntry> rows)
        {
            _rows = rows;
        }

        public IEnumerable<SpeechRowEntry> Rows
        {
            get { return _rows; }
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        public IEnumerable<SpeechRowEntry> QueryRows(Func<SpeechRowEntry, bool> predicate)
        {
            return _rows.Where(predicate);
        }

        public void AddToRows(SpeechRowEntry row)
        {
            _rows.Add(row);
        }

        public void RemoveFromRows(int index)
        {
            _rows.RemoveAt(index);
        }
    }
}
