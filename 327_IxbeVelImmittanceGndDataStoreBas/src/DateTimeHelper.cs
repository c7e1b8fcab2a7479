/*
 * IsValid returns false only for default(DateTime), the zero-tick value; DateTime.Equals compares
 * ticks and ignores Kind.
 */
using System;

namespace IxbeVel.Immittance.GndDataStoreBase
{
    public static class DateTimeHelper
    {
        public static bool IsValid(this DateTime dateTime)
        {
            return !dateTime.Equals(new DateTime());
        }
    }
}
