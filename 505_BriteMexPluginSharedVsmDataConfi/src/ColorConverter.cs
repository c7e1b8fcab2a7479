namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Converts between Color and the text stored in XML. It only has static methods, so the
    /// private constructor blocks creating instances.
    /// </summary>
    public class ColorConverter
    {
        private ColorConverter()
        { }

        /// <summary>
        /// Returns a Color value from a string
        /// </summary>
        /// <param name="colorString">
        /// The name of the color
        /// </param>
        /// <returns>
        /// The resulting color
        /// </returns>
        public static Color ToColor(string colorString)
        {
            // The invariant culture is used so that stored text reads back the same way on any
            // locale. The value is cast straight to Color.
            return (Color)TypeDescriptor.GetConverter(
                       typeof(Color)).ConvertFromInvariantString(colorString);
        }

        /// <summary>
        /// From a color to a valid string
        /// </summary>
        /// <param name="color">
        /// The color to convert
        /// </param>
        /// <returns>
        /// The color name
        /// </returns>
        public static string FromColor(Color color)
        {
            // The invariant form is used so that ToColor can read this text back.
            return TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
        }
    }
}
