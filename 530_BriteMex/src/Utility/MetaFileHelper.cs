using System.Drawing;
using System.Drawing.Imaging;

namespace BriteMex.Utility
{
    /// <summary>
    /// Recolours the plug-ins' metafile symbols (legend snapshots, graph symbols): the metafile is
    /// drawn at its own size through a colour remap table and returned as an image.
    /// </summary>
    public static class MetaFileHelper
    {
        public static Image CreateColoredMetafile(Metafile metafile, ColorMap[] colorMap)
        {
            Bitmap image = new Bitmap(metafile.Width, metafile.Height);
            using (Graphics graphics = Graphics.FromImage(image))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetRemapTable(colorMap);
                graphics.DrawImage(metafile, new Rectangle(0, 0, image.Width, image.Height),
                    0, 0, metafile.Width, metafile.Height, GraphicsUnit.Pixel, attributes);
            }
            return image;
        }

        /// <summary>
        /// Draws colorKey in color. With transparentBackground the colour of the top left corner
        /// (the symbol's background) becomes transparent.
        /// </summary>
        public static Image CreateColoredMetafile(Metafile metafile, Color color, Color colorKey, bool transparentBackground)
        {
            ColorMap map = new ColorMap();
            map.OldColor = colorKey;
            map.NewColor = color;
            Bitmap image = (Bitmap)CreateColoredMetafile(metafile, new ColorMap[] { map });
            if (transparentBackground)
            {
                image.MakeTransparent(image.GetPixel(0, 0));
            }
            return image;
        }
    }
}
