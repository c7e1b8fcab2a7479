/*
 * Helpers for print objects. One group reads report attributes as enums, booleans or named values.
 * The other turns images into PNG Base64 strings: a GDI+ image is copied, optionally made
 * transparent, converted through an HBITMAP into a WPF BitmapSource and PNG-encoded. WPF elements
 * are rendered at a chosen DPI first, and blank images come from an empty render target.
 */
using System;
using System.Collections.Generic;
using BriteMex.BaseGraph;
using BriteMex.Utility;
using System.Drawing;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.IO;
using BriteMex.Diagnostics;


namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public static class Utility
    {


        /// <summary>
        /// Parses ignoring case; an unknown or empty name makes Enum.Parse throw ArgumentException,
        /// which reaches the caller.
        /// </summary>
        public static T GetEnum<T>(string name)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), name, true);
                
            }
            catch (KeyNotFoundException)
            {
                OdsTrace.Instance.WriteWarning("PrintObjects.Utility.GetEnum<T> throws an KeyNotFoundException");
                throw;
            }

            
        }

        public static T GetEnum<T>(string name, T defaultValue)
        {
            // Null, empty or whitespace names return the default without parsing.
            if (String.IsNullOrWhiteSpace(name))
            {
                return defaultValue;
            }

            try
            {
                // Bad names throw ArgumentException, for which the default is returned.
                return (T)Enum.Parse(typeof(T), name, true);
            }
            catch (ArgumentException)
            {
                // Unknown names are logged as a warning and give the default; for example "bogus"
                // returns defaultValue.
                OdsTrace.Instance.WriteWarning("PrintObjects.Utility.GetEnum<T> throws an ArgumentException");
                return defaultValue;
            }

            
        }


        /// <summary>
        /// Only "true" in any letter case gives true; "yes", "1" and "" give false, and a null
        /// argument throws from ToLower.
        /// </summary>
        public static bool GetBoolean(string boolean)
        {
            if (boolean.ToLower() == "true")
                return true;
            return false;
        }


        /// <summary>
        /// The first row whose name matches exactly, with case, wins. A null array or no match
        /// gives String.Empty, so a missing attribute looks like an empty one.
        /// </summary>
        public static string GetAttribute(string name, string[,] attributes)
        {
            if (attributes != null)
                for (int ix = 0; ix < attributes.GetLength(0); ix++)
                {
                    if (attributes[ix, 0] == name)
                    {
                        return attributes[ix, 1];
                    }
                }
            return String.Empty;
        }

        /// <summary>
        /// Rotates 90 degrees clockwise into a new bitmap with width and height swapped; the input
        /// is left unchanged. For a 3x2 source, the top-left pixel lands at (1,0), the top-right of
        /// the 2x3 result.
        /// </summary>
        public static Bitmap Rotate90Deg(Bitmap bitmap)
        {
            var transBitmap = new Bitmap(bitmap.Height, bitmap.Width, bitmap.PixelFormat);

            for (int i = 0; i < bitmap.Width; i++)
                for (int j = 0; j < bitmap.Height; j++)
                {
                    transBitmap.SetPixel(j, i, bitmap.GetPixel(i, bitmap.Height - j - 1));
                }

            return transBitmap;
        }

        public static BitmapSource ToBitmapSource(Bitmap source)
        {
            IntPtr ptr = source.GetHbitmap();
            BitmapSizeOptions size = BitmapSizeOptions.FromEmptyOptions();

            // The empty rectangle converts the whole bitmap, with no palette and default size
            // options.
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, size);
        }

        public static string GetPngBase64String(Image image, System.Drawing.Color? transparentColor = null)
        {
            // A null image yields a blank 10x10 bitmap instead of an exception; otherwise a copy
            // is made, so the caller's image is not altered.
            var transBitMap = (image != null) ? new Bitmap(image) : new Bitmap(10, 10);
            if (transparentColor.HasValue)
            {
                transBitMap.MakeTransparent(transparentColor.GetValueOrDefault());
            }
            return GetPngBase64String(ToBitmapSource(transBitMap));

        }
        /// <summary>
        /// Encodes a single PNG frame and returns it as one Base64 string without line breaks.
        /// </summary>
        public static string GetPngBase64String(BitmapSource bi)
        {
            MemoryStream ms = new MemoryStream();
            
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bi));
            encoder.Save(ms);

            return Convert.ToBase64String(ms.ToArray());
        }

        public static string Element2PNGBase64(FrameworkElement element, double dpi)
        {
             //Get the size of canvas
            double actualWidth = element.ActualWidth;
             // Uses the element's current layout size, so an element that has not been laid out
             // gives zero width and height.
             double actualHeight = element.ActualHeight;


            // Render to a DPI independant drawing.
            // Compensate for the fact that RenderTargetBitmap assumes 96 dpi.
            double renderWidth = actualWidth;
            double renderHeight = actualHeight;

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush src = new VisualBrush(element);
                // The element is painted through a VisualBrush stretched uniformly into a
                // rectangle of its own size, capturing its current look.
                src.Stretch = Stretch.Uniform;
                ctx.DrawRectangle(src, null, new Rect(0, 0, renderWidth, renderHeight));
            }

            // Create a render bitmap and push the surface to it
            RenderTargetBitmap renderBitmap =
              new RenderTargetBitmap(
                (int)((renderWidth / 96.0 * dpi) + 0.5),
                (int)((renderHeight / 96.0 * dpi) + 0.5),
                dpi,
                dpi,
                PixelFormats.Default);
            // Pixel size is the size in device-independent units times dpi over 96, rounded; for
            // example 100 units wide at 150 dpi gives 156.25 + 0.5, truncated to 156 pixels.
            renderBitmap.Render(dv);

            // Encode the image as PNG into a memory stream
            var pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(renderBitmap));
            using (var retStream = new MemoryStream())
            {
                pngEncoder.Save(retStream);
                retStream.Seek(0, SeekOrigin.Begin);
                return Convert.ToBase64String(retStream.ToArray());
            }
        }

        /// <summary>
        /// A comma-separated list of numbers, e.g. "250,500,1000", read as the Doublelist
        /// converter reads it.
        /// </summary>
        public static List<double> ParseAsListOfDouble(this string value)
        {
            // Parsing rules and failures come from StringListDoubleTypeConverter; this only casts
            // its result.
            return (BriteMex.Plugin.Aud.UILibrary.Doublelist)new BriteMex.Plugin.Aud.UILibrary.StringListDoubleTypeConverter().ConvertFrom(value);
        }

        public static string BlankPNGBase64(int width, int height = 1) {
            var renderWidth = width;
            var renderHeight = height;


            // An image of width by height pixels at 96 dpi with nothing rendered into it; the
            // height defaults to one pixel.
            RenderTargetBitmap renderBitmap =new RenderTargetBitmap(renderWidth, renderHeight, 96, 96, PixelFormats.Default);

            var pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(renderBitmap));


            using (var retStream = new MemoryStream()) {
                pngEncoder.Save(retStream);
                retStream.Seek(0, SeekOrigin.Begin);
                return Convert.ToBase64String(retStream.ToArray());
            }
        }
    }
}
