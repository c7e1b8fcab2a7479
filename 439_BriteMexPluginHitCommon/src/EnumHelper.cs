using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Hit.Common
{
    /// <summary>
    /// Helpers for [Flags] enums such as HiTestTypes: the single flags a combined value holds, and
    /// the number of bits set.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The declared single-bit members of T that value holds, in ascending order; None (0) and
        /// combined members are left out.
        /// </summary>
        public static IEnumerable<T> GetSimpleEnumsFrom<T>(this T value) where T : struct
        {
            long bits = Convert.ToInt64(value);
            var result = new List<T>();
            var seen = new HashSet<long>();
            var values = (T[])Enum.GetValues(typeof(T));
            Array.Sort(values, (a, b) => Convert.ToInt64(a).CompareTo(Convert.ToInt64(b)));
            foreach (T member in values)
            {
                long flag = Convert.ToInt64(member);
                if (flag != 0 && GetNumberOf1s(flag) == 1 && (bits & flag) == flag && seen.Add(flag))
                {
                    result.Add(member);
                }
            }
            return result;
        }

        /// <summary>
        /// The member of T with the numeric value of value (an enum of any type or a number).
        /// </summary>
        public static T GetValueFrom<T>(object value) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
        }

        /// <summary>
        /// The number of bits set in value.
        /// </summary>
        public static int GetNumberOf1s(this long value)
        {
            int count = 0;
            ulong bits = (ulong)value;
            while (bits != 0)
            {
                bits &= bits - 1;
                count++;
            }
            return count;
        }
    }
}
