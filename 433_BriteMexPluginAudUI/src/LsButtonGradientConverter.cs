/*
 * Turns a button polygon into a vertical two-stop gradient brush for a loudness scaling button.
 * The polygon's Tag says whether the eleven-button layout is used and gives the button's block
 * index. GetTopColor and GetBottomColor each map that pair to a fixed color, and the two stops
 * form the brush. Anything other than a polygon with such a tag yields null, and an index outside
 * the layout's set throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.Plugin.Aud.UI
{
    class LsButtonGradientConverter : IValueConverter
    {
        /// <summary>
        /// The bound value is the Polygon itself rather than one of its properties, so the layout
        /// flag and index are read from its Tag here instead of from the converter parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Polygon polygon = value as Polygon;
            if (polygon == null)
            {
                return null;
            }

            // The tag must be exactly a Tuple<bool, int>; any other tag type returns null.
            Tuple<bool, int> tag = polygon.Tag as Tuple<bool, int>;
            if (tag == null)
            {
                return null;
            }
            
            bool elevenButtons = tag.Item1;
            int blockIndex = tag.Item2;

            // In the default relative coordinates, StartPoint (0,0) to EndPoint (0,1) runs the
            // gradient from the top edge of the polygon's bounds to its bottom edge. The top color
            // sits at offset 0 and the bottom color at offset 1.
            return new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1),
                GradientStops = { GetTopStop(blockIndex, elevenButtons), GetBottomStop(blockIndex, elevenButtons) },
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotImplementedException();
        }

        private GradientStop GetTopStop(int blockIndex, bool elevenButtons)
        {
            return new GradientStop
                {
                    Offset = 0,
                    Color = GetTopColor(blockIndex, elevenButtons) 
                };
        }

        /// <summary>
        /// Block indices step by 5 from 0 to 50. The eleven-button layout accepts all eleven
        /// values. The seven-button layout accepts only 50, 45, 35, 25, 15, 5 and 0, so an index
        /// such as 40 throws there even though it is valid with eleven buttons.
        /// </summary>
        private Color GetTopColor(int blockIndex, bool elevenButtons)
        {
            if (elevenButtons)
            {
                switch (blockIndex)
                {
                    case 50:
                        return Color.FromArgb(255, 99, 117, 214);
                    case 45:
                        return Color.FromArgb(255, 101, 121, 216);
                    case 40:
                        return Color.FromArgb(255, 103, 125, 217);
                    case 35:
                        return Color.FromArgb(255, 106, 130, 219);
                    case 30:
                        return Color.FromArgb(255, 108, 134, 220);
                    case 25:
                        return Color.FromArgb(255, 110, 138, 222);
                    case 20:
                        return Color.FromArgb(255, 112, 142, 223);
                    case 15:
                        return Color.FromArgb(255, 115, 146, 225);
                    case 10:
                        return Color.FromArgb(255, 117, 150, 227);
                    case 5:
                        return Color.FromArgb(255, 119, 155, 228);
                    case 0:
                        return Color.FromArgb(255, 121, 159, 230);
                    default:
                        throw new ArgumentException("Uknown blockIndex: " + blockIndex + ". elevenButtons is true");
                }
            }

            // Reached only when elevenButtons is false.
            switch (blockIndex)
            {
                case 50:
                    return Color.FromArgb(255, 99, 117, 214);
                case 45:
                    return Color.FromArgb(255, 103, 124, 217);
                case 35:
                    return Color.FromArgb(255, 106, 130, 219);
                case 25:
                    return Color.FromArgb(255, 110, 137, 222);
                case 15:
                    return Color.FromArgb(255, 113, 143, 224);
                case 5:
                    return Color.FromArgb(255, 117, 150, 227);
                case 0:
                    return Color.FromArgb(255, 120, 157, 229);
                default:
                    throw new ArgumentException("Uknown blockIndex: " + blockIndex + ". elevenButtons is false");
            }
        }

        private GradientStop GetBottomStop(int blockIndex, bool elevenButtons)
        {
            return new GradientStop
                {
                    Color = GetBottomColor(blockIndex, elevenButtons),
                    Offset = 1,
                };
        }

        /// <summary>
        /// Accepts the same index sets and throws in the same cases as GetTopColor, so a tag that
        /// is valid for the top stop is also valid for the bottom stop.
        /// </summary>
        private Color GetBottomColor(int blockIndex, bool elevenButtons)
        {
            if (elevenButtons)
            {
                switch (blockIndex)
                {
                    case 50:
                        return Color.FromArgb(255, 101, 120, 215);
                    case 45:
                        return Color.FromArgb(255, 103, 125, 217);
                    case 40:
                        return Color.FromArgb(255, 105, 129, 218);
                    case 35:
                        return Color.FromArgb(255, 107, 133, 220);
                    case 30:
                        return Color.FromArgb(255, 110, 137, 222);
                    case 25:
                        return Color.FromArgb(255, 112, 141, 223);
                    case 20:
                        return Color.FromArgb(255, 114, 145, 225);
                    case 15:
                        return Color.FromArgb(255, 116, 150, 226);
                    case 10:
                        return Color.FromArgb(255, 119, 154, 228);
                    case 5:
                        return Color.FromArgb(255, 121, 158, 229);
                    case 0:
                        return Color.FromArgb(255, 123, 162, 231);
                    default:
                        throw new ArgumentException("Uknown blockIndex: " + blockIndex + ". elevenButtons is true");
                }
            }

            // Each layout has its own table, so changing a color for one layout leaves the other
            // unchanged, even at the indices both share.
            switch (blockIndex)
            {
                case 50:
                    return Color.FromArgb(255, 102, 122, 216);
                case 45:
                    return Color.FromArgb(255, 105, 129, 219);
                case 35:
                    return Color.FromArgb(255, 109, 136, 221);
                case 25:
                    return Color.FromArgb(255, 112, 142, 224);
                case 15:
                    return Color.FromArgb(255, 116, 149, 226);
                case 5:
                    return Color.FromArgb(255, 119, 155, 229);
                case 0:
                    return Color.FromArgb(255, 123, 162, 231);
                default:
                    throw new ArgumentException("Uknown blockIndex: " + blockIndex + ". elevenButtons is false");
            }
        }
    }
}
