using System.Windows.Media;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Turns the colour strings stored in report element settings ("#RRGGBB" or "#AARRGGBB")
    /// into colours for the curve colour sets.
    /// </summary>
    public static class ColorConverterUtility
    {
        /// <summary>
        /// Gets the colour written in a hex colour string.
        /// </summary>
        /// <param name="hexValue">colour as hex string</param>
        /// <param name="opaque">true to drop the string's alpha (the data tables paint row headers with it)</param>
        /// <returns>the colour; transparent when no colour is stored</returns>
        public static Color GetColorFromHexValue(this string hexValue, bool opaque = false)
        {
            if (string.IsNullOrEmpty(hexValue))
            {
                return Colors.Transparent;
            }

            // ConvertFromString throws on text that is not a valid colour.
            var color = (Color)ColorConverter.ConvertFromString(hexValue);
            if (opaque)
            {
                color.A = 255;
            }

            return color;
        }
    }
}
