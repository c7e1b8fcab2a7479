/*
 * Wraps each CalenderInterval value in one shared instance per value so that UI lists can hold it
 * and show its display text through ToString. GetObject maps an enum value to its instance, and
 * the private constructor means only the four static fields ever create instances.
 */
using System;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Forms
{
    internal sealed class CalenderIntervalObject
    {
        internal static readonly CalenderIntervalObject Daily = new CalenderIntervalObject(
            CalenderInterval.Daily);
        internal static readonly CalenderIntervalObject Weekly = new CalenderIntervalObject(
            CalenderInterval.Weekly);
        internal static readonly CalenderIntervalObject Monthly = new CalenderIntervalObject(
            CalenderInterval.Monthly);
        internal static readonly CalenderIntervalObject Yearly = new CalenderIntervalObject(
            CalenderInterval.Yearly);

        internal readonly CalenderInterval Interval;

        /// <summary>
        /// Returns the shared instance, so callers can compare results by reference. Any value
        /// other than the four named intervals throws ArgumentOutOfRangeException naming the
        /// interval parameter.
        /// </summary>
        internal static CalenderIntervalObject GetObject(CalenderInterval interval)
        {
            switch (interval)
            {
                case CalenderInterval.Daily:
                    return Daily;
                case CalenderInterval.Weekly:
                    return Weekly;
                case CalenderInterval.Monthly:
                    return Monthly;
                case CalenderInterval.Yearly:
                    return Yearly;
                default:
                    throw new ArgumentOutOfRangeException("interval");
            }
        }

        private CalenderIntervalObject(CalenderInterval interval)
        {
            this.Interval = interval;
        }

        /// <summary>
        /// List controls show this text, which comes from Conversions.CalenderIntervalToString
        /// rather than from the enum member name.
        /// </summary>
        public override string ToString()
        {
            return Conversions.CalenderIntervalToString(Interval);
        }
    }
}
