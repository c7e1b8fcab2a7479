/*
 * Converts colors for WPF drawing: a System.Drawing color becomes a WPF color, and a WPF color
 * becomes one of the shared brushes; only red and blue are recognized, and any other input falls
 * back to black.
 */
using System.Windows.Media;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public static class FclTypeConverter
    {
        public static Color GetMediaColor(System.Drawing.Color color)
        {
            // System.Drawing color equality also compares the name, so a red built from ARGB
            // values does not match Color.Red here and yields black.
            if (color == System.Drawing.Color.Red)
                return Colors.Red;
            else if (color == System.Drawing.Color.Blue)
                return Colors.Blue;
            else
                return Colors.Black;
        }

        public static Brush GetMediaBrush(Color color)
        {
            if (color == Colors.Red)
            {
                return Brushes.Red;
            }
            else if (color == Colors.Blue)
            {
                return Brushes.Blue;
            }
            else
            {
                return Brushes.Black;
            }
        }
    }
}
