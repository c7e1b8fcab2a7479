using Jalvetro.Framework.DI.Interface.Register;
using System.IO;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps.XpsModel;
using PdfSharp.Pdf;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    /// <summary>
    /// The PDFsharp XPS classes the PDF exporter uses, behind an interface so that it can be tested
    /// with a substitute.
    /// </summary>
    public interface IPdfSharpWrapper : IDependency
    {
        XpsDocument CreateXpsDocument(MemoryStream ms);
        XpsConverter CreateXpsConverter(XpsDocument inputXpsDocument, PdfDocument outputPdfDocument);
        PdfDocument CreatePdfDocument(Stream stream);
        void ConvertToPdf(XpsDocument inputXpsDocument, string outputPdfFile, int docIndex, PdfDocumentInfo pdfInfo = null);
        void ConvertToPdfStream(XpsDocument inputXpsDocument, Stream outputStream, int docIndex, PdfDocumentInfo pdfInfo = null);
    }
}
