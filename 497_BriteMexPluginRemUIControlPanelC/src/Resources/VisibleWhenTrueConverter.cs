/*
 * One-way converter that turns equality between the bound value and the converter parameter into a
 * Visibility.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    using Visibility = System.Windows.Visibility;
    public class VisibleWhenTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A match gives Visible and anything else gives Collapsed, which frees layout space.
            // The value must not be null, and its type must match the parameter's.
            return value.Equals(parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
