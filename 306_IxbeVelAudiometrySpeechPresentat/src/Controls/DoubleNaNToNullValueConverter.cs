/*
 * One-way binding converter that shows NaN as an empty value. Null, and any value whose text
 * parses as NaN in the current culture, become null. Everything else, including text that is not a
 * number, is returned unchanged rather than parsed.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Data;

    [ExcludeFromCodeCoverage]
    public class DoubleNaNToNullValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (double.TryParse(value.ToString(), out var doubleNumber))
            {
                if (double.IsNaN(doubleNumber))
                {
                    return null;
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
