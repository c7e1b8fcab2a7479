/*
 * Multi-value converter that turns a child's X, Y and original margin into a margin shifted by
 * that position, with right and bottom set to zero. For example, X 50, Y 20 and a margin with left
 * 5 and top 10 give Thickness(45, 10, 0, 0).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    public class PositionToMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3 && values[0] is double && values[1] is double && values[2] is Thickness)
            {
                double left = (double)values[0];
                double top = (double)values[1];
                Thickness originalMargin = (Thickness)values[2];
                return new Thickness(left - originalMargin.Left, top - originalMargin.Top, 0, 0);
            }

            // Any other number or type of inputs, such as a binding not yet resolved, yields
            // UnsetValue instead of a margin.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The conversion is one way; no source values are ever produced.
            return new[] { DependencyProperty.UnsetValue };
        }
    }
}
