/*
 * Exports the current print preview report as PDF by asking the view model for an XPS rendering in
 * a MemoryStream, opening it as an XpsDocument through IPdfSharpWrapper and converting it with
 * fixed Creator and Producer metadata. SaveAsPdf(viewModel) drives the interactive path with a
 * save dialog and an error message box, and stores the view model in a field that ExportToPdf
 * later reads, so ExportToPdf needs an earlier SaveAsPdf(viewModel) call. The stream overload
 * works only on the streams it is given. Dialog texts come from the resource-backed Lang class.
 */
using System;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps;
using NorsaVel.PdfSharp.Xps.PdfSharp.Xps.XpsModel;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Framework.DialogService.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(IPdfExporter))]
    [GenerateLangText("SaveDialogFilter", "PDF File (*.pdf)|*.pdf")]
    [GenerateLangText("SaveDialogTitle", "Save Report As PDF")]
    [GenerateLangText("SaveDialogDefaultFilename", "Untitled")]
    [GenerateLangText("Save_Error_Title", "Error saving report")]
    [GenerateLangText("Save_Error_Description", "Error saving report: {0}")]
    public class PdfExporter : IPdfExporter, ISingletonInScopeDependency
    {
        /// <summary>
        /// Set on each SaveAsPdf(viewModel) call and read by ExportToPdf; it stays null until the
        /// first such call, so calling ExportToPdf before that throws NullReferenceException.
        /// </summary>
        private IPrintPreviewViewModel _viewModel;
        private readonly IDialogService _dialogService;
        private readonly IPdfSharpWrapper _pdfSharpWrapper;
        private readonly ILogger _logger;
        /// <summary>
        /// Assigned null in the constructor and never changed, so every GetReportAsXps call in this
        /// class passes a null print condition.
        /// </summary>
        private readonly PrintConditions _defaultPrintCondition;
        private ValdaVan.Modules.Common.Tracking.Interface.ITracking _tracker;

        public PdfExporter(IDialogService dialogService, IPdfSharpWrapper pdfSharpWrapper, ILogger logger, ValdaVan.Modules.Common.Tracking.Interface.ITracking tracker)
        {
            _dialogService = dialogService;
            _pdfSharpWrapper = pdfSharpWrapper;
            _logger = logger;
            _defaultPrintCondition = null;
            _tracker = tracker;
        }

        public void SaveAsPdf(IPrintPreviewViewModel viewModel)
        {
            _viewModel = viewModel;

            var saveFileDialog = _dialogService.GetSaveFileDialog();
            saveFileDialog.DefaultExt = ".pdf";
            saveFileDialog.Filter = Lang.SaveDialogFilter();
            saveFileDialog.Title = Lang.SaveDialogTitle();
            saveFileDialog.FileName = Lang.SaveDialogDefaultFilename();
            // ShowDialog returns a nullable bool; only an explicit true continues, so cancelling
            // or closing the dialog (false or null) exports nothing and tracks nothing.
            if (saveFileDialog.ShowDialog() == true)
            {
                string outputPdfFile = saveFileDialog.FileName;
                MemoryStream ms = null;
                XpsDocument inputXpsDocument = null;
                // Any failure in rendering, opening or converting is logged with the full
                // exception and shown to the user as a message box with the exception message in
                // the {0} slot; nothing is rethrown.
                try
                {
                    ms = _viewModel.GetReportAsXps(_defaultPrintCondition);
                    inputXpsDocument = _pdfSharpWrapper.CreateXpsDocument(ms);
                    var defaultPdfInfo = CreateDefaultPdfDocumentInfo();
                    _pdfSharpWrapper.ConvertToPdf(inputXpsDocument, outputPdfFile, 0, defaultPdfInfo);
                }
                catch (Exception ex)
                {
                    _logger.WriteError($"Error while saving report as PDF - \n{ex.ToString()}");
                    _dialogService.ShowMessageBox(Lang.Save_Error_Title(),Lang.Save_Error_Description(ex.Message));
                }
                finally
                {
                    // Cleanup runs whether or not conversion failed: the XPS document is closed
                    // before its backing stream, and either may still be null if an earlier step
                    // threw. Usage is tracked even after an error.
                    inputXpsDocument?.Close();
                    if (ms != null)
                    {
                        ms.Close();
                        ms.Dispose();
                    }
                    _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Use, Features.PdfFileType));
                }
            }
        }

        /// <summary>
        /// Converts a caller-supplied XPS stream into a caller-supplied output stream; neither
        /// stream is closed here, so the caller keeps ownership of both. Errors are only logged, so
        /// the caller gets no indication of failure.
        /// </summary>
        public void SaveAsPdf(MemoryStream stream, Stream outputPdfStream)
        {
            XpsDocument inputXpsDocument = null;
            try
            {
                inputXpsDocument = _pdfSharpWrapper.CreateXpsDocument(stream);
                var defaultPdfInfo = CreateDefaultPdfDocumentInfo();
                _pdfSharpWrapper.ConvertToPdfStream(inputXpsDocument, outputPdfStream, 0, defaultPdfInfo);
            }
            catch (Exception ex)
            {
                _logger.WriteError($"Error while saving report as Stream - \n{ex.ToString()}");
            }
            finally
            {
                inputXpsDocument?.Close();
            }
        }

        /// <summary>
        /// Converts through an explicit XpsConverter built over a PdfDocument on the given stream,
        /// and throws InvalidOperationException when the wrapper yields no converter or TryConvert
        /// returns false.
        /// </summary>
        public void ExportToPdf(Stream stream)
        {
            var pdfMemoryStream = _viewModel.GetReportAsXps(_defaultPrintCondition);
            var inputXpsDocument = _pdfSharpWrapper.CreateXpsDocument(pdfMemoryStream);
            var outputPdfDocument = _pdfSharpWrapper.CreatePdfDocument(stream);
            var xpsConverter = _pdfSharpWrapper.CreateXpsConverter(inputXpsDocument, outputPdfDocument);
            var defaultPdfInfo = CreateDefaultPdfDocumentInfo();
            if (xpsConverter == null || !xpsConverter.TryConvert(defaultPdfInfo))
            {
                throw new InvalidOperationException("Not able to export report to given stream.");
            }
        }

        /// <summary>
        /// Builds a new info object on each call with the same Creator and Producer text; all other
        /// document info fields keep their defaults.
        /// </summary>
        private PdfDocumentInfo CreateDefaultPdfDocumentInfo()
        {
            return new PdfDocumentInfo()
            {
                Creator = "ZalriVio REPORTS",
                Producer = "ZalriVio REPORTS"
            };
        }

        /// <summary>
        /// Resource lookups keyed by the names declared in the GenerateLangText attributes on
        /// PdfExporter; each accessor throws InvalidOperationException when the resource manager
        /// returns null for its key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Storage.PdfExporter", typeof(PdfExporter).Assembly);

            public static string SaveDialogFilter()
            {
                string s = _rm.GetString("SaveDialogFilter");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: SaveDialogFilter"); }
                return s;
            }

            public static string SaveDialogTitle()
            {
                string s = _rm.GetString("SaveDialogTitle");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: SaveDialogTitle"); }
                return s;
            }

            public static string SaveDialogDefaultFilename()
            {
                string s = _rm.GetString("SaveDialogDefaultFilename");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: SaveDialogDefaultFilename"); }
                return s;
            }

            public static string Save_Error_Title()
            {
                string s = _rm.GetString("Save_Error_Title");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Save_Error_Title"); }
                return s;
            }

            /// <summary>
            /// The resource text is used as a composite format string with the argument in {0}, as
            /// in the default text Error saving report: {0}.
            /// </summary>
            public static string Save_Error_Description(object p0)
            {
                string s = _rm.GetString("Save_Error_Description");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Save_Error_Description"); }
                return string.Format(s, p0);
            }
        }
    }
}
