using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// The rows of a speech result table as SpeechTableHandlerBase fixes up the predefined rows:
    /// the table's own view model or a free list of rows (SpeechRowEntries).
    /// </summary>
    public interface IRowCollection
    {
        IEnumerable<SpeechRowEntry> Rows { get; }

        int Count { get; }

        IEnumerable<SpeechRowEntry> QueryRows(Func<SpeechRowEntry, bool> predicate);

        void AddToRows(SpeechRowEntry row);

        void RemoveFromRows(int index);
    }
}
