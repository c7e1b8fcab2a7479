/*
 * Converts a bound color string into a WPF Color. A non-string value gives the default Color with
 * all channels zero, and text that ColorConverter rejects is not caught. ConvertBack returns the
 * value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    internal class StringToColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = new Color();
            if (value is string && value != null)
            {
                retVal = (Color)ColorConverter.ConvertFromString(value.ToString());
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
