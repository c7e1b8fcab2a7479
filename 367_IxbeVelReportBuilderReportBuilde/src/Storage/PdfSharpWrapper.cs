/*
 * Thin IPdfSharpWrapper implementation that forwards each call directly to the PdfSharp and
 * PdfSharp.Xps types, so PdfExporter deals with them only through the interface. Unlike the other
 * services here it is registered as a plain dependency rather than a singleton in scope.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps.XpsModel;
using PdfSharp.Pdf;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(IPdfSharpWrapper))]
    [ExcludeFromCodeCoverage]
    public class PdfSharpWrapper : IPdfSharpWrapper, IDependency
    {
        public XpsDocument CreateXpsDocument(MemoryStream ms)
        {
            return XpsDocument.Open(ms);
        }

        public XpsConverter CreateXpsConverter(XpsDocument inputXpsDocument, PdfDocument outputPdfDocument)
        {
            // The XpsConverter constructor takes the PDF output first and the XPS input second,
            // the reverse of this method's parameter order.
            return new XpsConverter(outputPdfDocument, inputXpsDocument);
        }

        public PdfDocument CreatePdfDocument(Stream stream)
        {
            return new PdfDocument(stream);
        }

        public void ConvertToPdf(XpsDocument inputXpsDocument, string outputPdfFile, int docIndex, PdfDocumentInfo pdfInfo = null)
        {
            XpsConverter.Convert(inputXpsDocument, outputPdfFile, docIndex, pdfInfo);
        }

        public void ConvertToPdfStream(XpsDocument inputXpsDocument, Stream outputStream, int docIndex, PdfDocumentInfo pdfInfo = null)
        {
            XpsConverter.Convert(inputXpsDocument, outputStream, docIndex, pdfInfo);
        }
    }
}
