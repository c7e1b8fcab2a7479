using System;
using System.Globalization;
using System.Linq;

namespace BriteMex.Utility
{
    /// <summary>
    /// Helpers for numbers.
    /// </summary>
    public static class NumberUtil
    {
        /// <summary>
        /// The number as text that can be part of an element name: "-12.5" gives "M12_5", "1E+20"
        /// gives "1EP20"; different numbers give different texts.
        /// </summary>
        public static string ToStringWithoutDash(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture).Replace("-", "M").Replace("+", "P").Replace(".", "_");
        }

        /// <summary>
        /// True when the two numbers differ by at most <paramref name="epsilon"/>. Two NaN do not
        /// compare equal (use <see cref="NanEquality"/> for that).
        /// </summary>
        public static bool AreApproxEqual(this double d1, double d2, double epsilon = 1e-10)
        {
            return Math.Abs(d1 - d2) <= epsilon;
        }

        /// <summary>
        /// Equal values, or both NaN (two unmeasured values count as matching).
        /// </summary>
        public static bool NanEquality(double d1, double d2)
        {
            return (double.IsNaN(d1) && double.IsNaN(d2)) || d1.Equals(d2);
        }

        /// <summary>
        /// True when an even number of the flags is set (none set counts as even).
        /// </summary>
        public static bool AnEvenNumberIsTrue(params bool[] flags)
        {
            return flags == null || flags.Count(f => f) % 2 == 0;
        }

        /// <summary>
        /// The largest entry of the ascending <paramref name="sortedValues"/> that is at most
        /// <paramref name="value"/>; the first entry when the value lies below all of them.
        /// </summary>
        public static int GetNearestLowerInt(int value, int[] sortedValues)
        {
            if (sortedValues == null || sortedValues.Length == 0)
                throw new ArgumentException("No values to choose from.", "sortedValues");
            int result = sortedValues[0];
            foreach (int v in sortedValues)
            {
                if (v <= value)
                    result = v;
                else
                    break;
            }
            return result;
        }
    }
}
