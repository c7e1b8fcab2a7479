/*
 * Returns a grayed copy of a brush when a second bound value asks for dimming, for use in a
 * multi-binding. values[0] is the brush and values[1] is a bool or a bool-parsable string. A solid
 * brush gets a gray color that keeps its alpha. A gradient brush gets every stop grayed. Any other
 * brush has its opacity halved. The brush is cloned before any change, so the bound source brush
 * is left as it was, and frozen brushes can still be handled. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public class DimmBrushResolver : IMultiValueConverter
    {
        private static readonly Color DimColor = Colors.Gray;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0) return null;

            if (values[0] == null) return null;

            // Values that are not brushes pass through unchanged, so the converter can sit on
            // bindings that sometimes carry other objects.
            if (!(values[0] is Brush)) return values[0];

            // Brush darstellbar

            if (values.Length == 1) return values[0];

            bool dimm;
            // Boolean.TryParse accepts "True" or "false" in any letter case. Other strings throw
            // rather than silently not dimming.
            if (values[1] is string)
            {
                if (!Boolean.TryParse((string) values[1], out dimm))
                {
                    throw new ArgumentException("Values[1] is a string, and cannot be parsed to a bool", "Values");
                }
            }
            else if (values[1] is bool)
            {
                dimm = (bool) values[1];
            }
            else
            {
                throw new ArgumentException(String.Format("Values[1] not a bool. Values[1] is a {0}", values[1].GetType()), "values");
            }

            if (!dimm) return values[0];
            // DimBrush darstellbar

            if (values[0] is SolidColorBrush)
            {
                // Only RGB is replaced, so a red brush with alpha 128 becomes gray 128,128,128
                // with alpha 128.
                var actualBrush = ((SolidColorBrush) values[0]).CloneCurrentValue();
                actualBrush.Color = Color.FromArgb(actualBrush.Color.A, DimColor.R, DimColor.G, DimColor.B);
                return actualBrush;
            }

            if (values[0] is GradientBrush)
            {
                var actualBrush = ((GradientBrush) values[0]).CloneCurrentValue();
                foreach (var stop in actualBrush.GradientStops)
                {
                    stop.Color = Color.FromArgb(stop.Color.A, DimColor.R, DimColor.G, DimColor.B);
                }
                return actualBrush;
            }

            // Brushes with no single color, such as image or visual brushes, are faded instead:
            // opacity 0.8 becomes 0.4.
            var generalBrush = ((Brush) values[0]).CloneCurrentValue();
            generalBrush.Opacity = generalBrush.Opacity * 0.5;

            return generalBrush;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("DimmBrushResolver - ConvertBack");
        }
    }
}
