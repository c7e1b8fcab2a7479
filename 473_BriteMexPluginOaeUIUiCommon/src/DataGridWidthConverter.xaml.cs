/*
 * A one-way value converter that subtracts the schrinkStepSize of 1000 from an incoming double
 * width but never returns less than 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public class DataGridWidthConverter : IValueConverter
    {
        private const double schrinkStepSize = 1000;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: 1200 gives 200, and 800 gives 1; the input must be a boxed double.
            return Math.Max(1, (double)value - DataGridWidthConverter.schrinkStepSize);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
