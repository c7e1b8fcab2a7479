// Stand-in for Spire.Pdf.PdfDocument (Spire.PDF): the calls of 313 PdfProcessor, rendering pages with Docnet.Core (PDFium).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;
using Spire.Pdf.Graphics;

namespace Spire.Pdf
{
    public class PdfDocument : IDisposable
    {
        /// <summary>PDF page sizes are in points, 72 to the inch.</summary>
        private const double PointsPerInch = 72.0;

        private readonly byte[] _bytes;

        public PdfDocument(string fileName)
            : this(File.ReadAllBytes(fileName))
        {
        }

        public PdfDocument(byte[] bytes)
        {
            _bytes = bytes;
            using (var docReader = DocLib.Instance.GetDocReader(_bytes, new PageDimensions(1.0)))
            {
                Pages = new PdfPageCollection(docReader.GetPageCount());
            }
        }

        public PdfPageCollection Pages { get; private set; }

        /// <summary>The page at 96 dpi.</summary>
        public Image SaveAsImage(int pageIndex, PdfImageType type)
        {
            return SaveAsImage(pageIndex, type, 96, 96);
        }

        /// <summary>The page as a bitmap on white, at the given resolution.</summary>
        public Image SaveAsImage(int pageIndex, PdfImageType type, int dpiX, int dpiY)
        {
            // Both axes are scaled by dpiX, so dpiY only sets the resolution stored on the bitmap.
            using (var docReader = DocLib.Instance.GetDocReader(_bytes, new PageDimensions(dpiX / PointsPerInch)))
            using (var pageReader = docReader.GetPageReader(pageIndex))
            {
                var width = pageReader.GetPageWidth();
                var height = pageReader.GetPageHeight();
                var bgra = pageReader.GetImage(new NaiveTransparencyRemover(255, 255, 255));

                var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(bgra, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
                }
                bitmap.UnlockBits(data);
                bitmap.SetResolution(dpiX, dpiY);
                return bitmap;
            }
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    public class PdfPageCollection
    {
        public PdfPageCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
