using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Helpers for sequences.
    /// </summary>
    public static class LinqUtil
    {
        /// <summary>
        /// True when both sequences hold equal elements in the same order; two nulls are equal.
        /// </summary>
        public static bool AreEqual<T>(IEnumerable<T> collection1, IEnumerable<T> collection2)
        {
            if (collection1 == null || collection2 == null)
                return collection1 == null && collection2 == null;
            return collection1.SequenceEqual(collection2);
        }

        /// <summary>
        /// The values from min up to max (inclusive) in steps of step, e.g. 0, 10 and 5 give 0, 5, 10.
        /// </summary>
        public static List<double> GetListFrom(double min, double max, double step)
        {
            var list = new List<double>();
            if (step <= 0)
                return list;
            int count = (int)Math.Floor((max - min) / step + 1e-9);
            for (int i = 0; i <= count; i++)
                list.Add(min + i * step);
            return list;
        }

        /// <summary>
        /// Calls action on the dispatcher's thread, directly when already there.
        /// </summary>
        public static void PossiblyInvoke<T>(Action<T> action, T argument, Dispatcher dispatcher)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
                action(argument);
            else
                dispatcher.Invoke(action, argument);
        }

        /// <summary>
        /// The last item of the list, or the default value (null) when the list is empty.
        /// </summary>
        public static T GetLast<T>(this List<T> list)
        {
            return list.Count > 0 ? list[list.Count - 1] : default(T);
        }

        /// <summary>
        /// Removes the last item of the list; an empty list is left as it is.
        /// </summary>
        public static void RemoveLast<T>(this List<T> list)
        {
            if (list.Count > 0)
                list.RemoveAt(list.Count - 1);
        }
    }
}
