using System;
using System.Collections.Generic;
using System.Linq;

namespace ExtensionMethods
{
    public static class DateTimeExtension
    {
        public static DateTime TryParseIgnoreCultureAndTimeZones(string dateTimeString)
        {
            var dateTimeString2 = dateTimeString;

            // workaround to enable parsing of date time moved over from Noah. Make sure we ignore any culture settings or timezones
            var index = dateTimeString.IndexOf('+');
            // Everything from the first '+' on is dropped, so a trailing offset is ignored; a '-'
            // offset is not stripped and is left to TryParse.
            if (index >= 0)
            {
                dateTimeString2 = dateTimeString.Remove(index);
            }

            DateTime dataTime;
            if (DateTime.TryParse(dateTimeString2, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataTime))
            {
                return dataTime;
            }

            // DateTime.MinValue is the shared "no value" marker; grouping code treats it as "no
            // group id".
            return DateTime.MinValue;
        }
    }
}
