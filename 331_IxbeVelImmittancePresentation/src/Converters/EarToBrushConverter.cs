/*
 * Turns an Ear value into the brush used to draw it. Left gives blue and Right gives red. Any
 * other input throws, unless ShowBlackForUnspecified lets Unspecified and out-of-range values fall
 * back to black.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Presentation.Converters
{
  [ExcludeFromCodeCoverage]
  public class EarToBrushConverter : IValueConverter
  {
    /// <summary>
    /// False by default, so Unspecified and out-of-range Ear values throw unless this is set to
    /// true.
    /// </summary>
    public bool ShowBlackForUnspecified { get; set; }

    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null or non-Ear input also fails this test, and it throws whatever
      // ShowBlackForUnspecified is set to.
      if (!(value is Ear))
      {
        throw new ArgumentOutOfRangeException("Input value is not an Ear.");
      }
      Ear ear = (Ear)value;
      switch (ear)
      {
        // Unspecified throws unless ShowBlackForUnspecified is set; black is also returned for
        // values outside the named cases when it is set.
        case Ear.Unspecified:
          if (ShowBlackForUnspecified)
          {
            return Brushes.Black;
          }
          throw new ArgumentOutOfRangeException("I can't handle Ear.Unspecified.");
        case Ear.Left:
          return Brushes.Blue;
        case Ear.Right:
          return Brushes.Red;
        default:
          if (ShowBlackForUnspecified)
          {
            return Brushes.Black;
          }
          throw new ArgumentOutOfRangeException("Unknown Ear: " + ear);
      }
    }

    /// <summary>
    /// Conversion works in one direction only, so a two-way binding throws as soon as it writes
    /// back.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
    #endregion
  }
}
