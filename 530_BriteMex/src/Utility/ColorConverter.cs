using System.ComponentModel;
using System.Drawing;

namespace BriteMex.Utility
{
    /// <summary>
    /// Converts between Color and the text stored in XML (as the plug-ins' ColorConverter classes do).
    /// </summary>
    public static class ColorConverter
    {
        public static Color ToColor(string colorString)
        {
            return (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(colorString);
        }

        public static string FromColor(Color color)
        {
            return TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
        }
    }
}
