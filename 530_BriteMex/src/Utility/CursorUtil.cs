using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BriteMex.Utility
{
    /// <summary>
    /// Cursors drawn from WPF elements (a larger arrow for touch screens and patient responders).
    /// </summary>
    public static class CursorUtil
    {
        /// <summary>
        /// Renders element at its desired size into a cursor whose hot spot is at (hotSpotX,
        /// hotSpotY) pixels from its top left corner.
        /// </summary>
        public static Cursor CreateCursor(UIElement element, int hotSpotX, int hotSpotY)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            // A cursor image has at least one pixel and at most 256 each way.
            int width = Math.Min(256, Math.Max(1, (int)Math.Ceiling(element.DesiredSize.Width)));
            int height = Math.Min(256, Math.Max(1, (int)Math.Ceiling(element.DesiredSize.Height)));

            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            byte[] png;
            using (var pngStream = new MemoryStream())
            {
                encoder.Save(pngStream);
                png = pngStream.ToArray();
            }

            // A .cur file with one PNG image: the 6 byte header (type 2 = cursor), one 16 byte
            // directory entry holding the hot spot, then the image.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            writer.Write((byte)(width == 256 ? 0 : width));
            writer.Write((byte)(height == 256 ? 0 : height));
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)hotSpotX);
            writer.Write((short)hotSpotY);
            writer.Write(png.Length);
            writer.Write(6 + 16);
            writer.Write(png);
            writer.Flush();
            stream.Position = 0;
            return new Cursor(stream);
        }
    }
}
