/*
 * Formats a double score as text with one decimal in the invariant culture, and parses edited text
 * back, falling back to the last value seen when parsing fails.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
#region Namespaces


#endregion

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "Use different files for classes, that's better")]
    public class SpeechScoreConverter  : IValueConverter
    {


	    double _lastValidValue;


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is double))
                return DependencyProperty.UnsetValue;

            var d = (double)value;
            // The value is remembered before the NaN check, so a NaN shown as empty text also
            // becomes the fallback for a failed parse.
            _lastValidValue = d;

            if (Double.IsNaN(d))
                return "";

            // N1 rounds to one decimal, e.g. 72.46 becomes "72.5".
            return d.ToString("N1", System.Globalization.CultureInfo.InvariantCulture);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (str == null)
                return DependencyProperty.UnsetValue;

            double d;
            // AllowDecimalPoint admits only digits and a point, so text such as "-3" or " 5" fails
            // to parse and the remembered value is returned instead.
            var ret = Double.TryParse(str, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : _lastValidValue;
            _lastValidValue = ret;
            return ret;
        }
    }
}
