/*
 * Turns a column height and a ViewMode into a section height for a binding: 40 is subtracted, and
 * Combined mode halves the rest, so 240 gives 200, or 100 when Combined.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    public class HeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.First() is double && values[1] is ViewMode)
            {
                var columnHeight = (double)values.First();
                var viewMode = (ViewMode) values[1];

                if (!double.IsNaN(columnHeight))
                {
                    var height = columnHeight - 40;
                    return viewMode == ViewMode.Combined? height / 2 : height;
                }
            }
            // Wrong input types or a NaN height give UnsetValue, so the binding uses its fallback
            // instead of a number.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
