/*
 * One-way converter that returns the value unchanged unless it is null or its string form is
 * empty, in which case it returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Windows.Data;

namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    [ExcludeFromCodeCoverage]
    public class StringEmptyToNullValueConverter : IValueConverter
    {
      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        if (value == null)
          return null;

        return !string.IsNullOrEmpty(System.Convert.ToString(value)) ? value : null;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // Only the forward direction works, so any binding that writes back through this converter
        // throws.
        throw new NotImplementedException();
      }

      #endregion
    }
}
