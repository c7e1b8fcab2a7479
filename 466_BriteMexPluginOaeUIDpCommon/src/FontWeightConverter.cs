using System;
using System.Windows;
using System.Windows.Data;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// Converts a bool to a font weight.
    [ValueConversion(typeof(FontWeight), typeof(bool))]
    public class FontWeightConverter : IValueConverter
    {
        /// Convert bool to bold (true) or normal (false) font weight
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields the double 1.0 rather than a FontWeight.
            if (value == null) return 1.0;

            // Any other non-bool value throws, so bindings must supply a bool or null.
            if (value is bool == false) throw new ArgumentException("Value not a bool", "value");

            return (bool)value ? FontWeights.Bold : FontWeights.Normal;
        }

        /// ConvertBack is not supported
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
