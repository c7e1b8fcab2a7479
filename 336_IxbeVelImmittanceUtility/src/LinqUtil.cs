/*
 * Extension helpers over sequences and arrays: lazy appending and index finding, pairwise
 * comparison, cartesian pairing, value swaps, lookup expansion and reordering by a reference array
 * or an index map. The lazy helpers (Add, IndexesWhere) run nothing until enumerated. The others
 * copy their input into a list or array first. AreEqual and the array overload of GetSwappedArray
 * hand their work to AreInRelation and to the static GetSwappedArray.
 */
namespace IxbeVel.Immittance.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class LinqUtil
    {
        public static IEnumerable<T> Add<T>(this IEnumerable<T> e, T value)
        {
            // The source is enumerated only when the result is, so a change to it before that is
            // still seen.
            foreach (T item in e)
            {
                yield return item;
            }

            yield return value;
        }

        public static bool AreEqual<T>(this IEnumerable<T> collection1, IEnumerable<T> collection2)
        {
            return AreInRelation(collection1, collection2, (element1, element2) => element1.Equals(element2));
        }

        public static bool AreInRelation<T1, T2>(this 
            IEnumerable<T1> collection1,
            IEnumerable<T2> collection2,
            Func<T1, T2, bool> relation)
        {
            // Two null collections count as related; exactly one null never does.
            if (collection1 == null)
            {
                return collection2 == null;
            }

            if (collection2 == null)
            {
                return false;
            }

            // Copying to lists lets lazy inputs be counted and indexed without running them twice.
            var list1 = collection1.ToList();
            var list2 = collection2.ToList();

            int count1 = list1.Count();
            int count2 = list2.Count();

            if (count1 != count2)
            {
                return false;
            }

            for (int i = 0; i < count1; i++)
            {
                // Elements are paired by position: {1,2} and {2,1} fail under equality even though
                // they hold the same values.
                if (!relation(list1.ElementAt(i), list2.ElementAt(i)))
                {
                    return false;
                }
            }

            return true;
        }

        public static T GetLast<T>(this IEnumerable<T> collection)
        {
            var list = collection.ToList();
            int last = list.Count();
            // An empty collection gives index -1 here, which throws ArgumentOutOfRangeException.
            return list[last - 1];
        }

        public static IEnumerable<Tuple<T1, T2>> GetCartesianProduct<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second)
        {
            // Pairs come out first-major: {1,2} with {a,b} gives (1,a), (1,b), (2,a), (2,b). The
            // second sequence is enumerated again for each element of the first.
            return first.SelectMany(f => second, (f, s) => new Tuple<T1, T2>(f, s));
        }

        public static T[] GetSwappedArray<T>(int newIndexOfNewValue, T newValue, T[] oldArray) where T : struct
        {
            // Mutates oldArray in place and returns that same array. Example: [3,5,7], index 0,
            // value 7 takes 3 from slot 0, finds 7 at slot 2 and gives [7,5,3].
            T oldValueInNewIndex = oldArray[newIndexOfNewValue];
            if (newValue.Equals(oldValueInNewIndex))
            {
                return oldArray;
            }

            // newValue must already be in the array, or the index is -1 and the assignment throws.
            // With duplicates the first match is used.
            int oldIndexOfNewValue = Array.IndexOf(oldArray, newValue);
            oldArray[oldIndexOfNewValue] = oldValueInNewIndex;
            oldArray[newIndexOfNewValue] = newValue;
            return oldArray;
        }

        /// <summary>
        /// The same swap, called on the array (oldArray.GetSwappedArray(index, value)).
        /// </summary>
        public static T[] GetSwappedArray<T>(this T[] oldArray, int newIndexOfNewValue, T newValue) where T : struct
        {
            return GetSwappedArray(newIndexOfNewValue, newValue, oldArray);
        }

        public static T2[] ConvertArray<T, T2>(this T[] input, Dictionary<T, T2[]> conversion)
        {
            if (input == null || conversion == null)
            {
                return null;
            }

            var output = new List<T2>();

            foreach (T inputElement in input)
            {
                // A key missing from the conversion map throws KeyNotFoundException. The arrays it
                // maps to are joined in input order, so one element may give zero or many outputs.
                var convertedElements = conversion[inputElement];
                foreach (T2 convertedElement in convertedElements)
                {
                    output.Add(convertedElement);
                }
            }

            return output.ToArray();
        }

        public static T[] Sort<T>(this IEnumerable<T> unsortedElements, T[] sortingOrder) where T : struct
        {
            if (unsortedElements == null || sortingOrder == null)
            {
                return null;
            }

            var unsortedArray = unsortedElements.ToArray();

            // The result keeps the input length, but each sortingOrder entry is written at most
            // once. Input {B,A} with order {A,C,B} gives {A,B}, while input {A,A} with order {A}
            // gives {A, default}.
            var sortedArray = new T[unsortedArray.Length];

            int itemIndex = 0;

            for (int typeIndex = 0; typeIndex < sortingOrder.Length; typeIndex++)
            {
                // Sorting array may contain the values not in the unsorted elements collection
                if (!unsortedArray.Contains(sortingOrder[typeIndex]))
                {
                    continue;
                }

                sortedArray[itemIndex] = sortingOrder[typeIndex];
                itemIndex++;
            }

            return sortedArray;
        }

        public static T[] SortWithIndexes<T>(this IEnumerable<T> unsortedElements, int[] indexes)
        {
            if (unsortedElements == null || indexes == null)
            {
                return null;
            }

            var unsortedList = unsortedElements.ToList();

            if (unsortedList.Count() != indexes.Length)
            {
                throw new ArgumentException("Element count mismatch");
            }

            var sortedArray = new T[indexes.Length];

            for (var itemIndex = 0; itemIndex < indexes.Length; itemIndex++)
            {
                int sortedIndex = indexes[itemIndex];
                // indexes[i] is the destination of element i: {x,y,z} with {2,0,1} gives [y,z,x].
                sortedArray[sortedIndex] = unsortedList[itemIndex];
            }

            return sortedArray;
        }

        public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                // Being inside an iterator, this check runs only when enumeration starts, not when
                // IndexesWhere is called.
                throw new ArgumentNullException("source is null!");
            }

            var index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    yield return index;
                }

                index++;
            }
        }

        public static List<T1> GetFirstItems<T1, T2>(this IEnumerable<Tuple<T1, T2>> tuples)
        {
            return tuples.Select(tup => tup.Item1).ToList();
        }
    }
}
