// Stand-in for Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent: decoding images to bitmaps.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent
{
    public enum DecodeMetadataCacheOptions { OnDemand, OnLoad }
    public enum BitmapDitherType { None, Solid, Ordered4x4 }
    public enum BitmapPaletteType { Custom, MedianCut, FixedBW }

    public abstract class BitmapSource : DirectUnknown
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }
    }

    public class ImagingFactory : DirectUnknown
    {
        public BitmapDecoder CreateDecoderFromStream(Stream stream, DecodeMetadataCacheOptions options)
        {
            return new BitmapDecoder(stream);
        }

        public WICFormatConverter CreateFormatConverter()
        {
            return new WICFormatConverter();
        }
    }

    /// <summary>Decodes an image stream (through GDI+).</summary>
    public class BitmapDecoder : DirectUnknown
    {
        private readonly System.Drawing.Image image;

        internal BitmapDecoder(Stream stream)
        {
            image = System.Drawing.Image.FromStream(stream);
        }

        public BitmapFrameDecode GetFrame(int index)
        {
            // Only frame 0 is offered here, even where WIC would expose several frames.
            if (index != 0)
                throw new ArgumentOutOfRangeException("index");
            return new BitmapFrameDecode(image.Width, image.Height);
        }

        public override void Dispose()
        {
            image.Dispose();
            base.Dispose();
        }
    }

    public class BitmapFrameDecode : BitmapSource
    {
        internal BitmapFrameDecode(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class WICFormatConverter : BitmapSource
    {
        /// <summary>
        /// Only copies the size: no pixels are converted, and the format, dither and palette
        /// arguments are ignored.
        /// </summary>
        public void Initialize(BitmapSource source, Guid destinationFormat, BitmapDitherType dither, BitmapPaletteType paletteTranslate)
        {
            Width = source.Width;
            Height = source.Height;
        }
    }
}
