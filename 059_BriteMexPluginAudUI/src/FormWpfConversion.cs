/*
 * Extension methods bridging System.Drawing and WPF. Bitmaps cross over by being encoded into an
 * in-memory stream and decoded on the other side, while colors, pens, dash styles and sizes are
 * copied field by field. Colors can also be packed into, and unpacked from, one ARGB integer.
 * ToWpfBitmap loads eagerly and freezes its result so the stream can be disposed, whereas
 * GetBitmapImage leaves its image on a live stream.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using DashStyles = System.Windows.Media.DashStyles;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using SizeF = System.Drawing.SizeF;
using Image = System.Windows.Controls.Image;

namespace BriteMex.Plugin.Aud.UI
{
    public static class FormWpfConversion
    {
        public static Bitmap ToWinFormsBitmap(this BitmapSource bitmapsource)
        {
            using (var outStream = new MemoryStream())
            {
                var enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                using (Bitmap bitmap = new Bitmap(outStream))
                {
                    // A GDI+ Bitmap built from a stream needs that stream for its whole lifetime,
                    // so a copy is returned. The copy owns its pixels and outlives both the stream
                    // and the temporary bitmap.
                    return new Bitmap(bitmap);
                }
            }
        }

        public static BitmapSource ToWpfBitmap(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);

                // Save leaves the position at the end of the written data, so without this rewind
                // the decoder would start reading past the image.
                stream.Position = 0;
                var result = new BitmapImage();
                result.BeginInit();
                // According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed."
                // Force the bitmap to load right now so we can dispose the stream.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                // Freezing makes the image read-only, so it can be handed to another thread, such
                // as the UI thread.
                result.Freeze();
                return result;
            }
        }

        /// <summary>
        /// Same as the BMP overload, except that the intermediate encoding uses the caller's
        /// format.
        /// </summary>
        public static BitmapSource ToWpfBitmap(this Bitmap bitmap, ImageFormat imageFormat)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, imageFormat);

                stream.Position = 0;
                var result = new BitmapImage();
                result.BeginInit();
                // According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed."
                // Force the bitmap to load right now so we can dispose the stream.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                result.Freeze();
                return result;
            }
        }

        public static BitmapImage GetBitmapImage(this Bitmap value)
        {
            var mStream = new MemoryStream();

            value.Save(mStream, ImageFormat.Bmp);

            var returnVal = new BitmapImage();

            returnVal.BeginInit();
            // Here the stream is not disposed, the image is not loaded eagerly and it is not
            // frozen. The returned image may keep reading from this stream and stays bound to the
            // thread that created it.
            mStream.Seek(0, SeekOrigin.Begin);
            returnVal.StreamSource = mStream;
            returnVal.EndInit();

            return returnVal;
        }
		
		
        public static Image ToWpfImage(this System.Drawing.Image drawImage)
        {
            // ToWpfBitmap accepts only a Bitmap, so the image is first copied into one.
            var bsrc = ToWpfBitmap(new Bitmap(drawImage));
            return new Image() { Source = bsrc };
        }

        /// <summary>
        /// Convert an ARGB color to an integer
        /// </summary>
        public static int ToArgb(this Color color)
        {
            // A goes into the top byte and B into the bottom byte. For example, A 255, R 1, G 2, B
            // 3 gives 0xFF010203, which as an int is negative whenever A is 128 or more.
            return (((((color.A << 8) | color.R) << 8) | color.G) << 8) | color.B;
        }

        /// <summary>
        /// Convert ARGB representation to a WPF color
        /// </summary>
        public static Color FromArgb(this int argb)
        {
            // Reverses ToArgb, reading bytes from the lowest upward. Masking each byte with 255
            // makes the sign of the input irrelevant, so 0xFF010203 gives back A 255, R 1, G 2, B
            // 3.
            var c = new Color();
            c.B = (byte) (argb & 255);
            argb >>= 8;
            c.G = (byte) (argb & 255);
            argb >>= 8;
            c.R = (byte) (argb & 255);
            argb >>= 8;
            c.A = (byte) (argb & 255);
            return c;
        }
		
        public static Color ToWpfColor(this System.Drawing.Color fColor)
        {
            return new Color() { A = fColor.A, R = fColor.R, G = fColor.G, B = fColor.B };
        }

        public static System.Drawing.Color ToFormColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Windows.Media.Pen ToWpfPen(this Pen dPen)
        {
            Brush colour;
            // Only a pen whose color equals Color.Transparent gets the shared transparent brush.
            // Every other color, including other zero-alpha values, gets a new solid brush.
            if (dPen.Color != System.Drawing.Color.Transparent)
                colour = new SolidColorBrush(dPen.Color.ToWpfColor());
            else
                colour = Brushes.Transparent;

            // Only color, width and dash style carry over; other pen settings such as caps and
            // joins are not copied.
            return new System.Windows.Media.Pen(colour, dPen.Width)
                       {
                           DashStyle = dPen.DashStyle.ToWpfDashStyle()
                       };
        }

        public static System.Windows.Media.DashStyle ToWpfDashStyle(this DashStyle dds)
        {
            switch (dds)
            {
                case DashStyle.Dash:
                    return DashStyles.Dash;
                case DashStyle.Dot:
                    return DashStyles.Dot;
                case DashStyle.DashDot:
                    return DashStyles.DashDot;
                case DashStyle.DashDotDot:
                    return DashStyles.DashDotDot;
                // Solid, Custom and any other value map to a solid line, so a custom GDI+ dash
                // pattern becomes a plain line.
                default:
                    return DashStyles.Solid;
            }
        }

        public static System.Windows.Size ToWpfSize(this SizeF size)
        {
            return new System.Windows.Size(size.Width, size.Height);
        }
    }
}
