/*
 * Treats default(DateTime) as "no value", the marker for an unknown action group.
 */
using System;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    public static class DateTimeHelper
    {
        public static bool IsValid(this DateTime dateTime)
        {
            return !dateTime.Equals(default(DateTime));
        }
    }
}
