/*
 * Value converter that returns the negation of a boolean in both directions, so one bound flag can
 * drive the opposite value of another.
 */
using System;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UILibrary
{
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
                                        Object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-boolean value throws from the cast; targetType, parameter and culture
            // are ignored.
            return !(bool)value;
        }

        public object ConvertBack(Object value, Type targetType,
                                    Object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
