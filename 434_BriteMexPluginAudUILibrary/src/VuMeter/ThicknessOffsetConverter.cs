/*
 * A one-way WPF value converter that adds a configurable Offset to a bound Thickness, side by
 * side; for example, a margin of (5,2,5,2) with an offset of (1,0,1,0) gives (6,2,6,2).
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UILibrary.VuMeter
{
    public class ThicknessOffsetConverter : IValueConverter
    {
        public Thickness Offset { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-Thickness input, null included, returns UnsetValue, so the binding falls
            // back to its default value.
            if(!(value is Thickness))
            {
                return DependencyProperty.UnsetValue;
            }

            var standardMargin = (Thickness)value;

            return new Thickness(standardMargin.Left + Offset.Left, standardMargin.Top + Offset.Top,
                standardMargin.Right + Offset.Right, standardMargin.Bottom + Offset.Bottom);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
