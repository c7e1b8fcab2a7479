using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    /// <summary>
    /// Takes a width and a height and gives the margin that centres a box of that size on its
    /// Canvas.Left/Canvas.Top point, the same shift the symbols get.
    /// </summary>
    public class CenterXAndYConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var width = (double)values[0];
            var height = (double)values[1];
            return new Thickness(-width / 2.0, -height / 2.0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
