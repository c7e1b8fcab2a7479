/*
 * Turns an integer frequency from a WPF binding into display text. The eleven frequencies listed
 * in the switch each get their own localized string. Any other value goes to a helper that builds
 * the text from the kilo abbreviation and delimiter resources, or shows plain digits. Conversion
 * back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BriteMex.Plugin.Aud.RequiredMeasurements;

namespace BriteMex.Plugin.Aud.RequiredMeasurements.Converters
{
    public class FrequencyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed int, so null or another numeric type such as double
            // throws.
            return FrequencyToString((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static string FrequencyToString(int freq)
        {
            switch (freq)
            {
                case 125:
                    return StringResource.Freq125Hz;
                case 250:
                    return StringResource.Freq250Hz;
                case 500:
                    return StringResource.Freq500Hz;
                case 750:
                    return StringResource.Freq750Hz;
                case 1000:
                    return StringResource.Freq1000Hz;
                case 1500:
                    return StringResource.Freq1500Hz;
                case 2000:
                    return StringResource.Freq2000Hz;
                case 3000:
                    return StringResource.Freq3000Hz;
                case 4000:
                    return StringResource.Freq4000Hz;
                case 6000:
                    return StringResource.Freq6000Hz;
                case 8000:
                    return StringResource.Freq8000Hz;
                default:
                    // For example, 2500 and 10000 are not listed and reach the helper.
                    return FrequencyToStringHelper(freq);
            }
        }

        private static string FrequencyToStringHelper(int freq)
        {
            if (freq < 0)
                throw new ArgumentOutOfRangeException("I can't handle negative frequencies");

            // Values below 1000 are shown as plain digits, so 900 gives "900".
            if (freq < 1000)
                return freq.ToString();

            // Splits into thousands and remainder, so 2500 gives tail 500 and head 2.
            int tail = freq % 1000;
            int head = (freq - tail)/1000;
            // Whole thousands such as 10000 become head plus the kilo abbreviation, giving 10
            // followed by that abbreviation.
            if (tail == 0)
            {
                return head + StringResource.KiloAbbreviation;
            }

            // Remainders that are whole hundreds keep one digit after the delimiter, so 2500 gives
            // tailHead 5 and the text is 2, delimiter, 5, kilo abbreviation.
            if (freq%100 == 0)
            {
                int tailHead = tail/100;
                return head + StringResource.LongNumberDelimiter + tailHead + StringResource.KiloAbbreviation;
            }

            // Any other value, such as 1250, falls back to plain digits.
            return freq.ToString();
        }
    }
}
