using System;
using System.Linq;
using System.Windows.Data;

namespace Jaltatec.Bootstrapper.Converters
{
    /// <summary>
    /// Interprets string values "True" or "False" and converts it to the corresponding bool.
    /// Is capable of converting back from a bool to a string representation.
    /// </summary>
    public class TrueFalseToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Interprets string values "True" or "False" and converts it to the corresponding bool.
        /// </summary>
        /// <param name="value">The string value that holds the bool representation.</param>
        /// <param name="targetType">The type of the target object.</param>
        /// <param name="parameter">The converters parameters.</param>
        /// <param name="culture">The culture used.</param>
        /// <returns>The object representation of a bool value true or false.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-string input, including null or a boxed bool, is treated as false rather
            // than raising an error.
            var strValue = value as string;
            if (strValue != null)
            {
                // Only the exact spellings "True" and "true" count as true; "TRUE", " true" or
                // "yes" all yield false.
                return strValue == "True" || strValue == "true";
            }
            return false;
        }

        /// <summary>
        /// Converts a bool value into a string.
        /// </summary>
        /// <param name="value">The bool value.</param>
        /// <param name="targetType">The type of the target object.</param>
        /// <param name="parameter">The converters parameters.</param>
        /// <param name="culture">The culture used.</param>
        /// <returns>The object representation of a string value "True" or "False".</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boolValue = value as bool?;
            // Null or any non-bool value converts back to "false". The output is always lower
            // case, whatever the summary above says.
            return boolValue == true ? "true" : "false";
        }
    }
}
