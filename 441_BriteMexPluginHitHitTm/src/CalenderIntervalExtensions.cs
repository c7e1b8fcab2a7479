using System;

namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// A date moved on by a calendar interval (a day, a week, a month, a year, two years).
    /// </summary>
    internal static class CalenderIntervalExtensions
    {
        public static DateTime Add(this DateTime date, CalenderInterval interval)
        {
            switch (interval)
            {
                case CalenderInterval.Daily:
                    return date.AddDays(1);
                case CalenderInterval.Weekly:
                    return date.AddDays(7);
                case CalenderInterval.Monthly:
                    return date.AddMonths(1);
                case CalenderInterval.Yearly:
                    return date.AddYears(1);
                case CalenderInterval.TwoYears:
                    return date.AddYears(2);
                default:
                    throw new ArgumentOutOfRangeException("interval");
            }
        }
    }
}
