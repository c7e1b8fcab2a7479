/*
 * Converts a bool or nullable bool to the text "true" or "false" for WPF bindings, and back again.
 * Any other input gives DependencyProperty.UnsetValue, so the binding falls back to its own
 * fallback.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Jaltatec.Bootstrapper.Converters
{

    public class BoolToStringConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value?.GetType() == typeof(bool?))
            {
                return ((bool?)value).Value ? "true" : "false";
            }

            if (value is bool)
                return (bool)value ? "true" : "false";

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(bool))
            {
                // Only the exact lowercase string "true" gives true. "True", null and any other
                // text give false.
                return (value as string) == "true";


            }
            if (targetType == typeof(bool?))
            {
                return (value as string) == "true";

            }

            return DependencyProperty.UnsetValue;
        }
    }
}
