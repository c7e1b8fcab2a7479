using System;
using System.Collections.Generic;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Sequence helpers as extension methods.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The positions of the elements that match, in order.
        /// </summary>
        public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            return IndexesWhereIterator(source, predicate);
        }

        private static IEnumerable<int> IndexesWhereIterator<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                    yield return index;
                index++;
            }
        }
    }
}
