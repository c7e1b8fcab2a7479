/*
 * Extension helpers for arrays and lists: a bounds-checked read, a fill, and index-aware mapping
 * that writes f(index, element) into a caller's list, back into the same list, or into a new
 * array. Every MapFunctionTo overload allocates the result and hands the work to a MapFunctionOn
 * overload, so the length rules live in those two methods.
 */
namespace NorsaVel.NumLib
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// List utilities.
    /// </summary>    
    public static class ListUtils
    {
        /// <summary>
        /// Returns safeValue when the array is null or the index is negative or past the end;
        /// GetLevel_Pa relies on this to give 0 for frequencies beyond the spectrum.
        /// </summary>
        public static T SafeValue<T>(this T[] a, int index, T safeValue = default(T))
        {
            if (a != null && index >= 0 && index < a.Length)
            {
                return a[index];
            }

            return safeValue;
        }

        public static void SetValues<T>(this IList<T> a, T value)
        {
            for (int i = 0; i < a.Count; i++)
            {
                a[i] = value;
            }
        }

        /// <summary>
        /// Input and output are the same list; each element is read just before being overwritten
        /// at its own index, so the in-place update works.
        /// </summary>
        public static void ApplyFunctionOn<T>(this IList<T> a, Func<int, T, T> f)
        {
            MapFunctionOn<T, T>(a, a, f);
        }

        /// <summary>
        /// The output length drives the loop, and extra input elements are ignored: with 5 inputs
        /// and 3 outputs, f runs on indexes 0 to 2.
        /// </summary>
        public static void MapFunctionOn<T1, T2>(this IList<T1> a, IList<T2> b, Func<int, T1, T2> f)
        {
            if (a.Count < b.Count)
            {
                throw new System.ArgumentException("MapFunction: Input list has fewer elements than output "
                                                   + a.Count + " vs " + b.Count);
            }

            for (int i = 0; i < b.Count; i++)
            {
                b[i] = f(i, a[i]);
            }
        }

        /// <summary>
        /// No length check here: output slots past the end of the input get safevalue, so 2 inputs
        /// into 4 outputs give f(0), f(1), safevalue, safevalue.
        /// </summary>
        public static void MapFunctionOn<T1, T2>(this IList<T1> a, IList<T2> b, Func<int, T1, T2> f, T2 safevalue)
        {
            for (int i = 0; i < b.Count; i++)
            {
                b[i] = (i < a.Count) ? f(i, a[i]) : safevalue;
            }
        }

        /// <summary>
        /// Generate a new array with the function applied.
        /// </summary>
        /// <param name="a">Input array.</param>
        /// <param name="f">Function to apply.</param>
        public static T2[] MapFunctionTo<T1, T2>(this IList<T1> a, Func<int, T1, T2> f)
        {
            // The result has the input's length, so the length check in MapFunctionOn always
            // passes.
            var res = new T2[a.Count];
            MapFunctionOn(a, res, f);
            return res;
        }

        /// <summary>
        /// As above, padded with the default value (0 for numbers).
        /// </summary>
        public static T2[] MapFunctionTo<T1, T2>(this IList<T1> a, Func<int, T1, T2> f, int size)
        {
            return MapFunctionTo(a, f, size, default(T2));
        }

        /// <summary>
        /// A size below the input count truncates; a larger one pads with safevalue.
        /// </summary>
        public static T2[] MapFunctionTo<T1, T2> (this IList<T1> a, Func<int, T1, T2> f, int size, T2 safevalue)
        {
            var res = new T2[size];
            MapFunctionOn(a, res, f, safevalue);
            return res;
        }
    }
}
