/*
 * Maps Left and Right to the configurable LeftEarString and RightEarString texts. Unspecified,
 * values outside the enum and non-Ear input all throw, and unlike the brush converter there is no
 * fallback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Presentation.Converters
{
  [ExcludeFromCodeCoverage]
  internal class EarToStringConverter : IValueConverter
  {
    /// <summary>
    /// Returned exactly as set, so leaving it unset yields null text for Left.
    /// </summary>
    public string LeftEarString { get; set; }

    public string RightEarString { get; set; }

    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null input fails this test as well and throws.
      if (!(value is Ear))
      {
        throw new ArgumentOutOfRangeException("Input value is not an Ear.");
      }
      Ear ear = (Ear) value;
      switch (ear)
      {
        case Ear.Unspecified:
          throw new ArgumentOutOfRangeException("I can't handle Ear.Unspecified.");
        case Ear.Left:
          return LeftEarString;
        case Ear.Right:
          return RightEarString;
        default:
          throw new ArgumentOutOfRangeException("Unknown Ear: " + ear);
      }
    }

    /// <summary>
    /// One-way only, so writing a value back through this converter throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
