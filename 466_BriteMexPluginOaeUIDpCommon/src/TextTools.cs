using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Text measuring for the legend: the size a text takes in a given font, so that a column can be
    /// made as wide as its widest possible entry.
    /// </summary>
    public static class TextTools
    {
        /// <summary>
        /// The width and height of <paramref name="text"/> drawn on one line in the given font.
        /// </summary>
        public static Size MeasureTextSize(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            var formattedText = new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}
