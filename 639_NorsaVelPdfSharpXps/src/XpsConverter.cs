using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps.XpsModel;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace NorsaVel.PdfSharp.Xps.PdfSharp.Xps
{
    /// <summary>
    /// Converts the pages of an XPS document into PDF pages of the same size. Each page is
    /// rendered by WPF at <see cref="RenderDpi"/> and placed on its PDF page as an image.
    /// </summary>
    public class XpsConverter
    {
        /// <summary>Resolution the XPS pages are rendered at.</summary>
        public const double RenderDpi = 300;

        private const double WpfUnitsPerInch = 96;
        private const double PointsPerInch = 72;

        private readonly PdfDocument _pdfDocument;
        private readonly XpsDocument _xpsDocument;

        public XpsConverter(PdfDocument pdfDocument, XpsDocument xpsDocument)
        {
            _pdfDocument = pdfDocument;
            _xpsDocument = xpsDocument;
        }

        /// <summary>
        /// Converts the first document of the XPS package into the PDF document and closes it,
        /// which saves it to the stream or file it was created with. Returns false when the
        /// package holds no page to convert.
        /// </summary>
        public bool TryConvert(PdfDocumentInfo pdfInfo)
        {
            var documents = _xpsDocument.GetFixedDocuments();
            if (documents.Length == 0 || documents[0].DocumentPaginator.PageCount == 0)
            {
                return false;
            }
            ConvertDocument(documents[0], _pdfDocument, pdfInfo);
            _pdfDocument.Close();
            return true;
        }

        public static void Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex, PdfDocumentInfo pdfInfo = null)
        {
            var pdfDocument = new PdfDocument();
            ConvertDocument(xpsDocument.GetFixedDocuments()[docIndex], pdfDocument, pdfInfo);
            pdfDocument.Save(pdfFilename);
        }

        /// <summary>
        /// Writes the PDF to the stream and leaves the stream open.
        /// </summary>
        public static void Convert(XpsDocument xpsDocument, Stream pdfStream, int docIndex, PdfDocumentInfo pdfInfo = null)
        {
            var pdfDocument = new PdfDocument();
            ConvertDocument(xpsDocument.GetFixedDocuments()[docIndex], pdfDocument, pdfInfo);
            pdfDocument.Save(pdfStream, false);
        }

        private static void ConvertDocument(FixedDocument fixedDocument, PdfDocument pdfDocument, PdfDocumentInfo pdfInfo)
        {
            if (pdfInfo != null)
            {
                pdfDocument.Info.Creator = pdfInfo.Creator;
                pdfDocument.Info.Elements.SetString("/Producer", pdfInfo.Producer);
            }

            var paginator = fixedDocument.DocumentPaginator;
            for (int i = 0; i < paginator.PageCount; i++)
            {
                using (var documentPage = paginator.GetPage(i))
                {
                    AddPage(pdfDocument, documentPage);
                }
            }
        }

        private static void AddPage(PdfDocument pdfDocument, DocumentPage documentPage)
        {
            var size = documentPage.Size;
            var element = documentPage.Visual as UIElement;
            if (element != null)
            {
                element.Measure(size);
                element.Arrange(new Rect(size));
                element.UpdateLayout();
            }

            var scale = RenderDpi / WpfUnitsPerInch;
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * scale), (int)Math.Ceiling(size.Height * scale),
                                                RenderDpi, RenderDpi, PixelFormats.Pbgra32);
            // A white background first, as paper; the page itself may be transparent.
            var background = new DrawingVisual();
            using (var dc = background.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(size));
            }
            bitmap.Render(background);
            bitmap.Render(documentPage.Visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var pngStream = new MemoryStream())
            {
                encoder.Save(pngStream);
                pngStream.Position = 0;

                var pdfPage = pdfDocument.AddPage();
                var widthInPoints = size.Width * PointsPerInch / WpfUnitsPerInch;
                var heightInPoints = size.Height * PointsPerInch / WpfUnitsPerInch;
                pdfPage.Width = XUnit.FromPoint(widthInPoints);
                pdfPage.Height = XUnit.FromPoint(heightInPoints);
                using (var gfx = XGraphics.FromPdfPage(pdfPage))
                using (var image = XImage.FromStream(pngStream))
                {
                    gfx.DrawImage(image, 0, 0, widthInPoints, heightInPoints);
                }
            }
        }
    }
}
