/*
 * Yields true for any bound value that does not implement ICannotResize, including null.
 * ConvertBack returns UnsetValue, so the binding is one-way.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;
using IxbeVel.ReportBuilder.ReportBuilder.ReportElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    public class CanResizeConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is ICannotResize);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
