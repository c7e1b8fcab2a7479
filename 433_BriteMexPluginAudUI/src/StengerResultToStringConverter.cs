using BriteMex.Data.Audiogram.Aud200_2;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Makes it easier to convert a Stenger result to a string (typcically from the view model) via bindings
/// </summary>
internal class StengerResultToStringConverter : IValueConverter
{
    #region IValueConverter Members

    /// <summary>
    /// Converts a Stenger result (negative response, positive response or no response) to a string ("-", "+" or empty string)
    /// </summary>
    /// <param name="value">Input converter of type <see cref="StengerResult"/></param>
    /// <param name="targetType">Unused</param>
    /// <param name="parameter">Unused</param>
    /// <param name="culture">Unused</param>
    /// <returns>A string</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null or a value of another type makes this cast throw, so a property that can be unset
        // needs a FallbackValue.
        var thr = (StengerResult)value;
        switch (thr)
        {
            // NoResponse shows as an empty string so the cell stays blank. Any value outside the
            // three known results throws.
            case StengerResult.NoResponse:
                return string.Empty;
            case StengerResult.PositiveResponse:
                return "+";
            case StengerResult.NegativeResponse:
                return "-";
            default:
                throw new ArgumentException("StengerResultToStringConverter says: Unknown StengerResult: " + thr);
        }
    }

    /// <summary>
    /// Currently not supported
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion
}
}
