using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// The positions of the matching elements as bytes (for lists of at most 256 entries);
        /// a position above 255 throws OverflowException.
        /// </summary>
        public static IEnumerable<byte> ByteIndexesWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            return ByteIndexesWhereIterator(source, predicate);
        }

        private static IEnumerable<byte> ByteIndexesWhereIterator<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (int index in IndexesWhereIterator(source, predicate))
                yield return checked((byte)index);
        }

        /// <summary>
        /// Same number of elements, equal (Equals) position by position. Both null is true, one
        /// null false.
        /// </summary>
        public static bool AreEqualIfOrdered<T>(this IList<T> first, IList<T> second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null)
                return false;
            if (first.Count != second.Count)
                return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < first.Count; i++)
            {
                if (!comparer.Equals(first[i], second[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The same for sequences without an indexer (VarList): equal element by element.
        /// </summary>
        public static bool AreEqualIfOrdered<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null)
                return false;
            return first.SequenceEqual(second);
        }
    }
}
