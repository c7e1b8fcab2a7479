/*
 * Multiplies a double by a factor passed as the converter parameter, and ConvertBack divides by
 * the same factor so a two-way binding round-trips. The factor may be a double or a string parsed
 * with the invariant culture, so "1.5" works whatever the UI culture. A null value gives 1.0 in
 * both directions instead of a scaled result. Other value or parameter types throw
 * ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    [ValueConversion(typeof(Double), typeof(String))]
    public class HighLightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is mapped to the neutral factor 1.0, not to null.
            if (value == null) return 1.0;

            if (!(value is double)) throw new ArgumentException("Value not a double", "value");

            double par;
            if (parameter is string)
            {
                // NumberStyles.Float also accepts exponents such as "1e-1", and the invariant
                // culture requires a dot as decimal separator.
                if (!Double.TryParse((string) parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out par))
                {
                    throw new ArgumentException("Parameter is a string, and cannot be parsed to a double", "parameter");
                }
            }
            else if (parameter is double)
            {
                par = (double) parameter;
            }
            else
            {
                throw new ArgumentException("Parameter not a double", "parameter");
            }

            // Value 2.0 with parameter "1.5" gives 3.0.
            return ((double) value)*par;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return 1.0;

            if (!(value is double)) throw new ArgumentException("Value not a double", "value");

            double par;
            if (parameter is string)
            {
                if (!Double.TryParse((string) parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out par))
                {
                    throw new ArgumentException("Parameter is a string, and cannot be parsed to a double", "parameter");
                }
            }
            else if (parameter is double)
            {
                par = (double) parameter;
            }
            else
            {
                throw new ArgumentException("Parameter not a double", "parameter");
            }

            // A zero factor would give infinity or NaN, so it is rejected. Value 3.0 with "1.5"
            // gives back 2.0.
            if (par == 0) throw new ArgumentException("Parameter cannot be 0.0", "parameter");

            return ((double) value)/par;
        }
    }
}
