using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// One key of the speech result table's sort order (SpeechResultVM.GetSortHeader): one of the
    /// row key selectors of SpeechRowEntry and its direction.
    /// </summary>
    public class SortHeaderEntry
    {
        public SortHeaderEntry(Func<SpeechRowEntry, object> keySelector, ListSortDirection direction)
        {
            KeySelector = keySelector;
            Direction = direction;
        }

        public Func<SpeechRowEntry, object> KeySelector { get; private set; }

        public ListSortDirection Direction { get; private set; }
    }

    /// <summary>
    /// Puts the rows of the speech result table in the order of the sort header. The blank row
    /// (the one for a new measurement) always comes last; rows equal in every key keep their order.
    /// </summary>
    public static class RowEntriesSorter
    {
        public static List<SpeechRowEntry> SortResults(IEnumerable<SpeechRowEntry> rowEntries, IEnumerable<SortHeaderEntry> headerEntries)
        {
            IOrderedEnumerable<SpeechRowEntry> sorted = rowEntries.OrderBy(SpeechRowEntry.FuncIsBlank, Comparer<object>.Default);
            foreach (var headerEntry in headerEntries ?? Enumerable.Empty<SortHeaderEntry>())
            {
                sorted = headerEntry.Direction == ListSortDirection.Ascending
                    ? sorted.ThenBy(headerEntry.KeySelector, Comparer<object>.Default)
                    : sorted.ThenByDescending(headerEntry.KeySelector, Comparer<object>.Default);
            }

            return sorted.ToList();
        }
    }
}
