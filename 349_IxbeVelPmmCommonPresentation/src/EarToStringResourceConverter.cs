/*
 * WPF value converter that shows an ear value as the localized Left or Right resource text, for
 * one-way binding only, since ConvertBack is not implemented.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    public class EarToStringResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            Ear evalue;
            var svalue = value.ToString();
            // Parses the value's string form as an Ear. A null, empty or unparsable value shows
            // nothing.
            if (string.IsNullOrEmpty(svalue)|| !Enum.TryParse(svalue, out evalue)) return null;

            // Any parsed value other than Left shows the Right text.
            return evalue == Ear.Left ? EnumResources.Left : EnumResources.Right;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
