using System.Diagnostics.Contracts;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Exports a report print preview view model object as Pdf.
    /// </summary>
    [ContractClass(typeof(IPdfExporterContract))]
    public interface IPdfExporter : ISingletonInScopeDependency
    {
        /// <summary>
        /// Save the report as PDF file.
        /// </summary>
        void SaveAsPdf(IPrintPreviewViewModel viewModel);

        /// <summary>
        /// Converts the XPS content in the memory stream into PDF written to outputPdfStream.
        /// </summary>
        void SaveAsPdf(MemoryStream stream, Stream outputPdfStream);

        void ExportToPdf(Stream stream);
    }
}
