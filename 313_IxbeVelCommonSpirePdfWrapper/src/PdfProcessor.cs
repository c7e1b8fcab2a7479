/*
 * Converts a PDF, given as a file path or a byte array, into a list of frozen WPF BitmapImage
 * objects, one per page that decodes. Each public overload opens a Spire.Pdf document and passes
 * it to a private extraction method. That method renders every page as a JPEG in the system temp
 * folder, then reads each file back, builds a BitmapImage through TryGetBitmapImageFromBytes and
 * deletes the file. The static constructor sets the Spire license path before any instance opens a
 * document. If an exception escapes, the public methods return null instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.SpirePdfWrapper.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Spire.License;
using Spire.Pdf.Graphics;

namespace IxbeVel.Common.SpirePdfWrapper
{
    [RegisterType(typeof(IPdfProcessor))]
    [ExcludeFromCodeCoverage]
    public class PdfProcessor : IPdfProcessor, ISingletonInScopeDependency
    {
        private const string ImageConstant = "ZalriVioReportsPdfToImage";
        private const string SpireLicensePath = @"Resources\Spire.PDF.3.6.20.license.elic.xml";
        private ILogger _logger;
        /// <summary>
        /// A static constructor runs once, before the first instance is created, so the license
        /// path is in place before any PdfDocument here is constructed.
        /// </summary>
        static PdfProcessor() => LicenseProvider.SetLicenseFileFullPath(SpireLicensePath);

        public PdfProcessor(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Renders the file at inputName at the given resolution. Any failure yields null, and
        /// unlike the byte overloads nothing is written to the logger.
        /// </summary>
        public IList<BitmapImage> ConvertToImages(string inputName, int dpiX, int dpiY)
        {
            IList<BitmapImage> bitmapList;
            try
            {
                Spire.Pdf.PdfDocument spireDocument;
                using (spireDocument = new Spire.Pdf.PdfDocument(inputName))
                {
                    bitmapList = ExtractImagesUsingSpirePdf(spireDocument, dpiX, dpiY);
                }

                spireDocument.Close();
                spireDocument.Dispose();
            }
            catch (Exception)
            {
                bitmapList = null;
            }

            return bitmapList;
        }

        /// <summary>
        /// Same flow as the path overload, but the document comes from memory and the exception
        /// message is logged before null is returned.
        /// </summary>
        public IList<BitmapImage> ConvertToImages(byte[] bytes, int dpiX, int dpiY)
        {
            IList<BitmapImage> bitmapList;
            try
            {
                Spire.Pdf.PdfDocument spirePdf;
                using (spirePdf = new Spire.Pdf.PdfDocument(bytes))
                {
                    bitmapList = ExtractImagesUsingSpirePdf(spirePdf, dpiX, dpiY);
                }

                spirePdf.Close();
                spirePdf.Dispose();
            }
            catch (Exception ex)
            {
                bitmapList = null;
                _logger.WriteError($"Spire.PDF Error: {ex.Message}");
            }

            return bitmapList;
        }

        /// <summary>
        /// No resolution is passed, so pages are rendered at whatever default SaveAsImage uses
        /// without dpi arguments.
        /// </summary>
        public IList<BitmapImage> ConvertToImages(byte[] bytes)
        {
            IList<BitmapImage> bitmapList;
            try
            {
                Spire.Pdf.PdfDocument spirePdf;
                using (spirePdf = new Spire.Pdf.PdfDocument(bytes))
                {
                    bitmapList = ExtractImagesUsingSpirePdf(spirePdf);
                }

                spirePdf.Close();
                spirePdf.Dispose();
            }
            catch (Exception ex)
            {
                bitmapList = null;
                _logger.WriteError($"Spire.PDF Error: {ex.Message}");
            }

            return bitmapList;
        }


        /// <summary>
        /// Two passes: all pages are written to temp files first, then each one is read back,
        /// decoded and deleted.
        /// </summary>
        private IList<BitmapImage> ExtractImagesUsingSpirePdf(Spire.Pdf.PdfDocument spireDocument)
        {
            var pageCount = 0;
            pageCount = spireDocument.Pages.Count;

            var tempPath = Path.GetTempPath();
            // The "N" format gives the Guid as 32 hex digits with no hyphens, so the prefix is a
            // plain file-name fragment. Page 3 becomes temp folder + prefix + "3.jpg".
            var filePrefix = ImageConstant + Guid.NewGuid().ToString("N");
            for (int i = 0; i < pageCount; i++)
            {
                Image imageObject = null;
                using (imageObject = spireDocument.SaveAsImage(i, PdfImageType.Bitmap))
                {
                    imageObject.Save(String.Format(tempPath + filePrefix + "{0}.jpg", i), ImageFormat.Jpeg);
                }
                imageObject.Dispose();
            }

            var pdf2ImageList = new List<BitmapImage>();
            for (int i = 0; i < pageCount; i++)
            {
                // Must build the same name as the save loop: prefix unique to this call,
                // zero-based page index, ".jpg".
                var fileName = string.Format(filePrefix + i + ".jpg");

                var pageFilePath = string.Format(tempPath + fileName);

                var fileByte = File.ReadAllBytes(pageFilePath);
                // Pages that fail to decode are skipped, so the list can be shorter than pageCount
                // and stop lining up with page numbers. With 5 pages and page 2 failing, the
                // result has 4 images and index 2 holds page 3.
                if (TryGetBitmapImageFromBytes(fileByte, out var bitmapImage))
                {
                    pdf2ImageList.Add(bitmapImage);
                }

                // Runs whether or not decoding succeeded, so a page that fails to decode still has
                // its temp file removed.
                File.Delete(pageFilePath);
            }

            return pdf2ImageList;
        }
        /// <summary>
        /// Same two-pass flow as the overload above, with dpiX and dpiY passed through to
        /// SaveAsImage.
        /// </summary>
        private IList<BitmapImage> ExtractImagesUsingSpirePdf(Spire.Pdf.PdfDocument spireDocument, int dpiX, int dpiY)
        {
            var pageCount = 0;
            pageCount = spireDocument.Pages.Count;

            var tempPath = Path.GetTempPath();
            var filePrefix = ImageConstant + Guid.NewGuid().ToString("N");
            // All pages are written to disk before any is read back. Files share a prefix that is
            // unique to this call plus page index, so two conversions running at once in the same
            // temp folder write to different names.
            for (int i = 0; i < pageCount; i++)
            {
                Image imageObject = null;
                using (imageObject = spireDocument.SaveAsImage(i, PdfImageType.Bitmap, dpiX, dpiY))
                {
                    imageObject.Save(String.Format(tempPath + filePrefix + "{0}.jpg", i), ImageFormat.Jpeg);
                }
                imageObject.Dispose();
            }

            var pdf2ImageList = new List<BitmapImage>();
            for (int i = 0; i < pageCount; i++)
            {
                var fileName = string.Format(filePrefix + i + ".jpg");

                var pageFilePath = string.Format(tempPath + fileName);

                var fileByte = File.ReadAllBytes(pageFilePath);
                if(TryGetBitmapImageFromBytes(fileByte,out var bitmapImage))
                {
                    pdf2ImageList.Add(bitmapImage);
                }

                File.Delete(pageFilePath);
            }

            return pdf2ImageList;
        }

        /// <summary>
        /// Returns true only when the bitmap was fully built. On failure the out value is null and
        /// the error is logged.
        /// </summary>
        private bool TryGetBitmapImageFromBytes(Byte[] imageData,out BitmapImage bitmap)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(imageData))
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad makes EndInit read the whole stream, so the bitmap keeps its pixels
                    // after the using block disposes the MemoryStream.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                    // A frozen bitmap cannot be modified and can be used from threads other than
                    // the one that created it.
                    bitmap.Freeze();
                }		
            }
            catch(Exception e)
            {
                bitmap = null;
                _logger.WriteError($"Spire.PDF Error: Failed to create bitmap from binary {e.Message}");
            }

            // The catch block sets bitmap to null, so this is false exactly when decoding threw.
            return bitmap!=null;
        }
    }
}
