/*
 * Renders a WPF element into a GDI+ Bitmap. The element is drawn into a RenderTargetBitmap,
 * encoded as BMP into a memory stream, and loaded back as System.Drawing.Bitmap. Also holds the
 * gray brush shared by graph axes.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;

namespace BriteMex.GuiTools.WpfGraphs
{
    public static class WpfHelper
    {
        /// <summary>
        /// Extension form that applies one scale to both axes.
        /// </summary>
        public static Bitmap GetImage(this System.Windows.FrameworkElement source, double scale = 1)
        {
            return WpfHelper.GetImage(source, scale, scale);
        }

        public static Bitmap GetImage(System.Windows.FrameworkElement source, double horizontalScaling, double verticalScaling)
        {
            // DPI grows with the pixel size, so the element keeps its layout size while gaining
            // resolution. For example, scale 2 on a 560-wide element gives 1120 pixels at 192 DPI.
            double dpiX = 96.0 * horizontalScaling;
            double dpiY = 96.0 * verticalScaling;

            // DesiredSize is used when non-zero; otherwise the Width or Height property is used.
            double width = (source.DesiredSize.Width != 0 ? source.DesiredSize.Width : source.Width) * horizontalScaling;
            double height = (source.DesiredSize.Height != 0 ? source.DesiredSize.Height : source.Height) * verticalScaling;
            RenderTargetBitmap image = new RenderTargetBitmap((int)width, (int)height, dpiX, dpiY, PixelFormats.Pbgra32);

            image.Render(source);

            // encode bmp data
            BmpBitmapEncoder png = new BmpBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(image));
            MemoryStream memoryStream = new MemoryStream();

            png.Save(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);

            // The stream is left open because a Bitmap built from a stream needs that stream for
            // its whole lifetime.
            return new Bitmap(memoryStream);
        }

        // Setup the appearance of graphs(WpfGraph, WpfGridShape)
        internal static Brush LightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
    
    }
}
