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

        /// <summary>
        /// An action (its id is its time) is old when it is from an earlier day than today; old
        /// results are shown but no longer edited or added to.
        /// </summary>
        public static bool IsOld(DateTime actionId)
        {
            return actionId.Date < DateTime.Today;
        }

        /// <summary>
        /// True only when the first time is strictly later than the second.
        /// </summary>
        public static bool IsNewerThan(DateTime dateTime, DateTime other)
        {
            return dateTime > other;
        }
    }
}
