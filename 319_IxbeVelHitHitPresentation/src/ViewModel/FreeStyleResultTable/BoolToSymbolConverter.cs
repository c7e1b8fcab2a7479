/*
 * Turns a boolean binding value into the text "X" for true and an empty string for false; the
 * value must be a boxed bool, and ConvertBack throws NotSupportedException, so only one-way
 * binding works.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    public class BoolToSymbolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? "X" : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
