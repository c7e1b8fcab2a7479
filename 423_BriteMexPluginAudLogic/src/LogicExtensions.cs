using System.Collections.Generic;
using System.Globalization;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>An item of a sequence with the items before and after it (default at the ends).</summary>
    public sealed class ItemWithContext<T>
    {
        public ItemWithContext(T previous, T current, T next)
        {
            Previous = previous;
            Current = current;
            Next = next;
        }

        public T Previous { get; private set; }
        public T Current { get; private set; }
        public T Next { get; private set; }
    }

    public static class LogicExtensions
    {
        /// <summary>Each item with its neighbours, in order.</summary>
        public static IEnumerable<ItemWithContext<T>> WithContext<T>(this IEnumerable<T> source)
        {
            var items = new List<T>(source);
            for (int ix = 0; ix < items.Count; ix++)
            {
                yield return new ItemWithContext<T>(ix > 0 ? items[ix - 1] : default(T),
                                                    items[ix],
                                                    ix < items.Count - 1 ? items[ix + 1] : default(T));
            }
        }

        /// <summary>Whether the point was measured with masking (a masking level is stored); false for no point.</summary>
        public static bool IsMaskingDefined(this ITonePoint tonePoint)
        {
            return tonePoint != null && tonePoint.Intensity2 != -32767;
        }

        /// <summary>Seconds as minutes and seconds, e.g. 75 as "1:15".</summary>
        public static string SecsToMinSecString(this int seconds)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
