/*
 * One-way converter that yields a bool telling whether the bound value equals the converter
 * parameter.
 */
using System;
using System.Windows.Data;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    public class EqualsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Uses the value's Equals, so a null value throws, and an int compared with a string
            // parameter is false.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
