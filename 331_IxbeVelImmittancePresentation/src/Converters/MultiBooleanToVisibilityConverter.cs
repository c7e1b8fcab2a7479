/*
 * Combines several bound values into one Visibility using AND logic. Every value must be a bool,
 * and TrueVisibility is returned only when all of them are true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.Presentation.Converters
{
  public class MultiBooleanToVisibilityConverter : IMultiValueConverter
  {
    public Visibility FalseVisibility
    {
      get { return falseVisibility; }
      set { falseVisibility = value; }
    }

    public Visibility TrueVisibility
    {
      get { return trueVisibility; }
      set { trueVisibility = value; }
    }

    /// <summary>
    /// The default Hidden keeps the element's layout space when a value is false. trueVisibility
    /// defaults to Visible, the enum's zero value.
    /// </summary>
    private Visibility falseVisibility = Visibility.Hidden;

    private Visibility trueVisibility;

    #region IMultiValueConverter Members

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Iterate over all inputs in the list, or until a false or a non-boolean value is found
      bool returnValue = false;
      // Order matters. [true, false, "x"] returns FalseVisibility because the false value ends the
      // loop first, while [true, "x", false] returns UnsetValue.
      foreach (object value in values)
      {
        // UnsetValue makes WPF treat the binding as having no value, so any FallbackValue is used
        // instead.
        if (!(value is bool))
          return DependencyProperty.UnsetValue;
        returnValue = (bool)value;

        if (returnValue == false)
          return falseVisibility;
      }
      // An empty values array never enters the loop, so returnValue stays false and
      // FalseVisibility is returned.
      if(returnValue==true)
        return trueVisibility;

      return falseVisibility;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
    #endregion
  }
}
