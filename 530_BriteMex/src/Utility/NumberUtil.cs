using System.Globalization;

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
    }
}
