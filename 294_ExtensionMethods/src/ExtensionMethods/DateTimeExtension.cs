/*
 * Parses a date-time string with the invariant culture after cutting off everything from the first
 * '+' onward, and returns DateTime.MinValue instead of throwing when parsing fails.
 */
namespace ExtensionMethods
{
    using System;
    using System.Globalization;

    public static class DateTimeExtension
    {
        public static DateTime TryParseIgnoreCultureAndTimeZones( string dateTimeString )
        {
            string str = dateTimeString;
            int index = dateTimeString.IndexOf( '+' );
            if( index >= 0 )
            {
                str = dateTimeString.Remove( index );
            }

            DateTime dateTime;
            if( DateTime.TryParse( str, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime ) )
            {
                return dateTime;
            }

            return DateTime.MinValue;
        }
    }
}
