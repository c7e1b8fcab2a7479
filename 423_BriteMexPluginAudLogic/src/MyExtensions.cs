/*
 * Adds an in-place Fisher-Yates shuffle to any IList.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    internal static class MyExtensions
    {
        /// <summary>
        /// Performans an in-sity Fisher-Yates shuffle.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var count = list.Count;
            while (count > 1)
            {
                count--;
                // Next(count + 1) yields 0 to count inclusive, so an element may stay in place;
                // each pass fixes slot count.
                var index = ThreadSafeRandom.ThisThreadsRandom.Next(count + 1);
                var value = list[index];
                list[index] = list[count];
                list[count] = value;
            }
        }
    }
}
