/*
 * A binding converter that maps a double onto an integer through an exponential curve, with a
 * linear integer mapping in reverse.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class PercentageConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // Example: 10 becomes 1, then 33 × (e^2.782 − 1) ≈ 33 × 15.15 ≈ 500; 0 gives 0.
                double valuetoPercent = (((double) value) / 10);
                return System.Convert.ToInt32((double) (33) * (Math.Exp(2.782 * valuetoPercent) - 1));
            }
            return (DependencyProperty.UnsetValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Rounds to an int, then divides by 20 with integer division, so 530.0 gives 26.
            if (value is double)
                return System.Convert.ToInt32((double) value)/20;
            return (DependencyProperty.UnsetValue);
        }
    }
}
