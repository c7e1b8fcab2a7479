/*
 * A binding converter that inverts a boolean in both directions.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class NegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Non-boolean input, null included, yields UnsetValue, which makes the binding use its
            // fallback or default value instead; ConvertBack follows the same rule.
            if (value is bool)
                return (!((bool) value));
            return (DependencyProperty.UnsetValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return (!((bool) value));
            return (DependencyProperty.UnsetValue);
        }
    }
}
