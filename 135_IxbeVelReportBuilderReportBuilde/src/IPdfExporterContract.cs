/*
 * Code Contracts companion for IPdfExporter; its three explicit implementations are empty and
 * state no preconditions on the view model or streams.
 */
using System.Diagnostics.Contracts;
using System.IO;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof(IPdfExporter))]
    internal abstract class IPdfExporterContract : IPdfExporter
    {
        void IPdfExporter.SaveAsPdf(IPrintPreviewViewModel viewModel)
        {
        }

        void IPdfExporter.ExportToPdf(Stream stream)
        {
        }

        void IPdfExporter.SaveAsPdf(MemoryStream memoryStream, Stream stream)
        {
        }
    }
}
