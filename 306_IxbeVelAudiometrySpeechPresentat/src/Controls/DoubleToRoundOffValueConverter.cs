/*
 * One-way converter that formats a number as text and turns NaN into null.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Data;

    [ExcludeFromCodeCoverage]
    public class DoubleToRoundOffValueConverter : IValueConverter
    {
        public string DebugString { get; set; }

        public string FormatString { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Strings are parsed with the invariant culture and null converts to 0. The output
            // uses the installed UI culture, not the binding's culture. Example: 2.6 with no
            // FormatString gives "3"; with FormatString "F2" it gives "2.60".
            var doubleValue = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (double.IsNaN(doubleValue))
            {
                return null;
            }

            var format = FormatString ?? "F0";
            return doubleValue.ToString(format, CultureInfo.InstalledUICulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
