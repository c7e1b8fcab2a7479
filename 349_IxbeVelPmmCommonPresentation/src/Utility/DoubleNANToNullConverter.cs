/*
 * One-way WPF binding converter that returns null for a NaN number and passes every other value
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    public class DoubleNANToNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            double val;
            // NaN is detected by parsing the value's string form with the current culture, so
            // values that are not numbers pass through as they are.
            if (Double.TryParse(value.ToString(), out val) && Double.IsNaN(val))
            {
                return null;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so this throws if the converter is used in a
            // two-way binding.
            throw new NotImplementedException();
        }
    }
}
