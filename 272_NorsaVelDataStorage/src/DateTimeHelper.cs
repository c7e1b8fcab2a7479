/*
 * Extension that treats any DateTime other than default(DateTime) as valid.
 */
using System;


namespace NorsaVel.DataStorage
{
    public static class DateTimeHelper
    {
        public static bool IsValid(this DateTime dateTime)
        {
            return !dateTime.Equals(default(DateTime));
        }
    }
}
