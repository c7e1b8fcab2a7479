/*
 * Two-way binding converter that maps an enum value to a boolean meaning "equals the member named
 * in the converter parameter", as radio buttons need. Example: value FileReference with parameter
 * "FileReference" gives true. Only a checked (true) control writes back the named member; an
 * unchecked one writes nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.SettingEditor
{
    internal class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumStringValue = parameter as string;
            if (enumStringValue == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A value with no named member, such as an integer cast to the enum, gives no result
            // instead of a wrong boolean.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            return Enum.Parse(value.GetType(), enumStringValue).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumStringValue = parameter as string;
            var boolValue = value as bool?;
            // Returning UnsetValue on false stops an unchecked button from overwriting the choice
            // made by the button that was checked.
            if (boolValue.HasValue && !boolValue.Value)
            {
                return DependencyProperty.UnsetValue;
            }

            if (enumStringValue == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return Enum.Parse(targetType, enumStringValue);
        }
    }
}
