using System;
using System.Globalization;

namespace BriteMex.Utility
{
    public static class TimeSpanUtil
    {
        /// <summary>
        /// Date and time as stored in device and file texts: round-trip ISO 8601, culture
        /// independent.
        /// </summary>
        public static string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString("o", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a text written by DateTimeToString, or any invariant-culture date and time.
        /// </summary>
        public static bool TryParse(string text, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(text, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime))
                return true;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }
    }
}
