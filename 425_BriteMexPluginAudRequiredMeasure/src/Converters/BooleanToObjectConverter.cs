/*
 * Returns one of two configurable objects for a bool binding source, for one-way WPF bindings
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.RequiredMeasurements.Converters
{
    public class BooleanToObjectConverter : IValueConverter
    {
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing means a null source throws NullReferenceException and a non-bool source
            // throws InvalidCastException, rather than falling back to FalseValue.
            return ((bool)value) ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
