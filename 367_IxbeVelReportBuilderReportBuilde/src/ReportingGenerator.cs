/*
 * Loads report templates and prints them in one of several modes: a modeless preview window, a
 * modal preview, direct printing, a print selection dialog, or PDF output. It also caches each
 * template's title and description by path. Both public Print overloads produce the template text,
 * then hand SynchronizedPrint to the synchronizer's Send. SynchronizedPrint records the last
 * template and conditions and dispatches on PrintMode. Each printing path loads the template into
 * a lazily resolved template handler, broadcasts TemplateFileNameChangedEvent, uses a freshly
 * resolved print preview view model, and unloads the report afterwards. The modeless preview
 * instead unloads when its window closes, and while it is open PreviewUpdateRequested messages
 * reprint the last named template.
 */
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using System.Collections.Generic;
using System.IO;
using System;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder
{
    [RegisterType(typeof(IReportingGenerator))]
    public class ReportingGenerator : IReportingGenerator, IGlobalSingletonDependency
    {
        /// <summary>
        /// Used on demand to obtain the template handler, the dialog service, a new print preview
        /// view model per print, and the PDF exporter.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;
        private readonly IGUIMessenger _messenger;
        private IReportTemplateHandler _templateHandler;

        /// <summary>
        /// Resolved on first access and cached. The handler's DebugString is assigned only at that
        /// moment, so later changes to this class's DebugString do not reach it.
        /// </summary>
        private IReportTemplateHandler TemplateHandler
        {
            get
            {
                if ((_templateHandler == null))
                {
                    _templateHandler = _lazyResolver.Resolve<IReportTemplateHandler>();
                    _templateHandler.DebugString = GetDebugStringForTemplateHandler();
                }
                return _templateHandler;
            }
        }

        private string GetDebugStringForTemplateHandler()
        {
            // With DebugString "Main" this gives "Main.Reporting.TemplateHandler"; with a null
            // DebugString it gives "NULL.Reporting.TemplateHandler".
            return (DebugString ?? "NULL") + ".Reporting.TemplateHandler";
        }


        private IDialogService _dialogService;

        private IDialogService DialogService
        {
            get
            {
                if ((_dialogService == null))
                {
                    _dialogService = _lazyResolver.Resolve<IDialogService>();
                }
                return _dialogService;
            }
        }

        /// <summary>
        /// Cleared at the start of each preview or print attempt and set when one fails, so
        /// GetLastError describes only the most recent attempt that got that far.
        /// </summary>
        private Exception _lastError;

        /// <summary>
        /// Keyed by the template path and always filled together by UpdateCache. Nothing in this
        /// class removes entries, so a template edited after its first lookup keeps its first
        /// cached title and description.
        /// </summary>
        private Dictionary<string, string> _titleCache = new Dictionary<string, string>();
        private Dictionary<string, string> _descriptionCache = new Dictionary<string, string>();
        private readonly ISynchronizer _synchronizationContext;
        /// <summary>
        /// Set when a modeless preview is shown and cleared when that window reports closing. It
        /// gates reprinting in HandleEvent.
        /// </summary>
        private bool _isPreviewWindowOpen;
        /// <summary>
        /// Written by every SynchronizedPrint call, including failed ones. The byte-array overload
        /// stores null here.
        /// </summary>
        private string _lastReportTemplateName;
        private PrintConditions _lastPrintConditions;

        public ReportingGenerator(ILazyResolve lazyResolver, IGUIMessenger messenger, ISynchronizer syncContext)
        {
            _lazyResolver = lazyResolver;
            _messenger = messenger;
            _synchronizationContext = syncContext;
            // Subscribed for the generator's whole lifetime, so preview update requests can arrive
            // at any time after construction.
            _messenger.Register<PreviewUpdateRequested>(this, HandleEvent);
        }

        private void HandleEvent(PreviewUpdateRequested obj)
        {
            // There is nothing to reprint without an open preview, a named template (byte-array
            // prints store null) and stored conditions.
            if (!_isPreviewWindowOpen || string.IsNullOrEmpty(_lastReportTemplateName) ||
                _lastPrintConditions == null)
            {
                return;
            }

            // Runs the full Print again: it re-reads the file from disk and repeats whatever mode
            // the stored conditions carry.
            Print(_lastReportTemplateName, _lastPrintConditions);
        }

        /// <summary>
        /// A new one-element list is built on each access, so callers can change it without
        /// affecting later reads.
        /// </summary>
        public IEnumerable<string> SupportedReportTemplateExtensions => new List<string>()
        {
            "OTOdot"
        };

        public string GetTitle(string reportTemplateName)
        {
            // UpdateCache always writes both dictionaries for the name, so the indexer below finds
            // the key after a miss.
            if (!_titleCache.ContainsKey(reportTemplateName))
            {
                UpdateCache(reportTemplateName);
            }
            return _titleCache[reportTemplateName];
        }

        public string GetDescription(string reportTemplateName)
        {
            if (!_descriptionCache.ContainsKey(reportTemplateName))
            {
                UpdateCache(reportTemplateName);
            }
            return _descriptionCache[reportTemplateName];
        }

        /// <summary>
        /// A missing file or content that fails deserialization leaves both values empty instead of
        /// throwing. For example, "reports\\a.OTOdot" with no title is cached as "&lt;no title&gt;
        /// (a.OTOdot)" with an empty description.
        /// </summary>
        private void UpdateCache(string reportTemplateName)
        {
            var title = string.Empty;
            var description = string.Empty;
            if (File.Exists(reportTemplateName))
            {
                var fileContent = File.ReadAllText(reportTemplateName);
                if (new OtoReportSerializer().TryDeserialize(fileContent, out Document document))
                {
                    title = document.ReportTitle;
                    description = document.ReportDescription;
                }
            }

            var titleName = title;
            if (string.IsNullOrEmpty(title))
            {
                titleName = "<no title> (" + Path.GetFileName(reportTemplateName) + ")";
            }

            _titleCache[reportTemplateName] = titleName;
            _descriptionCache[reportTemplateName] = description;
        }

        /// <summary>
        /// Modeless path: the report stays loaded after Show returns. The close callback is
        /// registered with reportId so OnPreviewWindowClosed can unload that same report later. The
        /// open flag is set before Show, so update requests are honoured from then on.
        /// </summary>
        private bool PrintPreview(string fileContent, PrintConditions printConditions, string reportTemplateName)
        {
            try
            {
                _lastError = null;
                var printPreviewWindow =
                    LoadTemplateAndPrepareForPrint(fileContent, printConditions, out var reportId, reportTemplateName);
                printPreviewWindow.RegisterWindowIsClosedDelegate(OnPreviewWindowClosed, reportId);
                this._isPreviewWindowOpen = true;
                DialogService.Show(printPreviewWindow);
                return true;
            }
            catch (Exception e)
            {
                _lastError = e;
                return false;
            }
        }

        /// <summary>
        /// The argument is the reportId handed to RegisterWindowIsClosedDelegate, so the cast
        /// recovers the id of the report this window loaded.
        /// </summary>
        private void OnPreviewWindowClosed(object obj)
        {
            this._isPreviewWindowOpen = false;
            TemplateHandler.UnloadReport((ReportDocumentModelId)obj);
        }

        /// <summary>
        /// Modal path: ShowDialog blocks until the dialog closes, and only then is the loaded
        /// report unloaded.
        /// </summary>
        private bool PrintPreviewDialog(string fileContent, PrintConditions printConditions, string reportTemplateName)
        {
            try
            {
                _lastError = null;

                var printPreviewDialog =
                    LoadTemplateAndPrepareForPrint(fileContent, printConditions, out var reportId, reportTemplateName);
                DialogService.ShowDialog(printPreviewDialog);

                TemplateHandler.UnloadReport(reportId);
                return true;
            }
            catch (Exception e)
            {
                _lastError = e;
                return false;
            }
        }

        /// <summary>
        /// Asks the preview view model to print with the given conditions through DirectPrint, then
        /// unloads the report. No window is shown through the dialog service.
        /// </summary>
        private bool PrintDirect(string fileContent, PrintConditions printConditions, string reportTemplateName)
        {
            try
            {
                _lastError = null;
                var printPreview =
                    LoadTemplateAndPrepareForPrint(fileContent, printConditions, out var reportId, reportTemplateName);
                printPreview.DirectPrint(printConditions);
                TemplateHandler.UnloadReport(reportId);

                return true;
            }
            catch (Exception e)
            {
                _lastError = e;
                return false;
            }
        }

        /// <summary>
        /// Same as PrintDirect except that the view model's Print is called instead of DirectPrint.
        /// </summary>
        private bool PrintWithPrintSelectionDialog(string fileContent, PrintConditions printConditions,
            string reportTemplateName)
        {
            try
            {
                _lastError = null;
                var printPreview =
                    LoadTemplateAndPrepareForPrint(fileContent, printConditions, out var reportId, reportTemplateName);
                printPreview.Print(printConditions);
                TemplateHandler.UnloadReport(reportId);

                return true;
            }
            catch (Exception e)
            {
                _lastError = e;
                return false;
            }
        }

        public bool Print(string reportTemplateName, PrintConditions printConditions)
        {
            var status = false;

            // The file is read on the calling thread before Send. A missing or unreadable file
            // throws here, before the last template, the conditions or _lastError change.
            var fileContent = File.ReadAllText(reportTemplateName);
            _synchronizationContext.Send(
                (o) =>
                {
                    // status stays false if the callback has not run by the time Send returns.
                    status = this.SynchronizedPrint(fileContent, printConditions, reportTemplateName);
                },
                null);
            return status;
        }

        /// <summary>
        /// The bytes are decoded by a StreamReader with its default encoding detection. Decoding
        /// failures and exceptions escaping Send are stored in _lastError and give false. The
        /// template name passed on is null, so this print is never repeated by HandleEvent.
        /// </summary>
        public bool Print(Byte[] templateContent, PrintConditions printConditions)
        {
            var status = false;
            try
            {
                string fileContent;
                using (var ms = new MemoryStream(templateContent))
                {
                    var sr = new StreamReader(ms);
                    fileContent = sr.ReadToEnd();
                }

                _synchronizationContext.Send(
                    (o) =>
                    {
                        status = this.SynchronizedPrint(fileContent, printConditions, null);
                    },
                    null);
            }
            catch (Exception exception)
            {
                _lastError = exception;
                status = false;
            }

            return status;
        }

        /// <summary>
        /// The name and conditions are stored before dispatching, even if the chosen path then
        /// fails. The Pdf case ignores fileContent and re-reads the template from templateName. Xps
        /// and unknown modes set _lastError and return false without touching the template handler.
        /// </summary>
        private bool SynchronizedPrint(string fileContent, PrintConditions printConditions, string templateName)
        {
            _lastReportTemplateName = templateName;
            _lastPrintConditions = printConditions;

            switch (printConditions.PrintMode)
            {
                case PrintMode.Preview:
                    return PrintPreview(fileContent, printConditions, templateName);
                case PrintMode.PreviewDialog:
                    return PrintPreviewDialog(fileContent, printConditions, templateName);
                case PrintMode.DirectPrint:
                    return PrintDirect(fileContent, printConditions, templateName);
                case PrintMode.PrintSelectionDialog:
                    return PrintWithPrintSelectionDialog(fileContent, printConditions, templateName);
                case PrintMode.Pdf:
                    return SaveAsPdf(templateName, printConditions);
                case PrintMode.Xps:
                    _lastError = new NotImplementedException("XPS print");
                    return false;
                default:
                    _lastError = new ArgumentException("PrintMode not supported: " + printConditions.PrintMode);
                    return false;
            }
        }

        public Exception GetLastError => _lastError;

        /// <summary>
        /// Each call gets a new preview view model. The template is loaded and its name broadcast
        /// before PreparePreview runs, and SubId is set to the file name (null for byte-array
        /// prints). The caller must unload reportId when it is done.
        /// </summary>
        private IPrintPreviewViewModel LoadTemplateAndPrepareForPrint(string fileContent, PrintConditions printConditions, out ReportDocumentModelId reportId, string filename)
        {
            IPrintPreviewViewModel printPreview = _lazyResolver.Resolve<IPrintPreviewViewModel>();

            TemplateHandler.LoadReportTemplate(fileContent, out reportId);
            SendTemplateNameChangedMessage(filename);
            printPreview.PreparePreview(printConditions);
            printPreview.SubId = filename;
            return printPreview;
        }

        private bool SaveAsPdf(string reportTemplateName, PrintConditions printConditions)
        {
            bool pdfState = false;
            // FileMode.CreateNew throws if TargetPath already exists, so an existing file is never
            // overwritten. That exception is not caught here and leaves SynchronizedPrint. The
            // using block closes the file after export.
            using (var outputStream = new FileStream(printConditions.TargetPath, FileMode.CreateNew))
            {
                pdfState = this.BuildReportXpsStream(reportTemplateName, printConditions, outputStream);
            }

            return pdfState;
        }

        /// <summary>
        /// The caller owns the returned MemoryStream. BuildReportXpsStream's result is discarded,
        /// so when no PDF exporter resolves the stream comes back empty with no error set.
        /// </summary>
        public Stream PrintToPdfStream(string reportTemplateName, PrintConditions printConditions)
        {
            var outputStream = new MemoryStream();
            BuildReportXpsStream(reportTemplateName, printConditions, outputStream);
            return outputStream;
        }

        /// <summary>
        /// Returns false without reading the template when the exporter resolves to null. Otherwise
        /// it loads the template from disk, announces its name, takes the XPS package from a new
        /// preview view model, converts it to PDF into outputStream, and unloads the report.
        /// PreparePreview and SubId are not used on this path.
        /// </summary>
        private bool BuildReportXpsStream(string reportTemplateName, PrintConditions printConditions,
            Stream outputStream)
        {
            var pdfExporter = _lazyResolver.Resolve<IPdfExporter>();
            if (pdfExporter != null)
            {
                var fileContent = File.ReadAllText(reportTemplateName);
                var printPreview = _lazyResolver.Resolve<IPrintPreviewViewModel>();
                TemplateHandler.LoadReportTemplate(fileContent, out var reportId);
                SendTemplateNameChangedMessage(reportTemplateName);
                var xamlPackage = printPreview.GetReportAsXps(printConditions);
                pdfExporter.SaveAsPdf(xamlPackage, outputStream);
                TemplateHandler.UnloadReport(reportId);
                return true;
            }

            return false;
        }
        
        private void SendTemplateNameChangedMessage(string templateName)
        {
            // Sent synchronously before the preview is prepared or exported.
            _messenger.Send(new TemplateFileNameChangedEvent(templateName));
        }

        /// <summary>
        /// Read only when TemplateHandler is first created.
        /// </summary>
        public string DebugString { get; set; }
    }

    /// <summary>
    /// IReportPrintCondition whose flags are fixed at construction. PrintMode and TargetPath throw
    /// NotSupportedException, so consumers of this type can rely only on the flag properties. The
    /// parameterless constructor gives no anonymisation, not preliminary, colour, template-defined
    /// settings and IsDirectPrint false.
    /// </summary>
    internal class ReportElementPrintCondition : IReportPrintCondition
    {
        public bool Anonymous { get; private set; }
        public bool Preliminary { get; private set; }
        public bool BlackAndWhite { get; private set; }
        public bool IsDirectPrint { get; private set; }
        public bool UseTemplateDefinedSettings { get; private set; }

        public PrintMode PrintMode => throw new NotSupportedException();

        public string TargetPath => throw new NotSupportedException();

        public ReportElementPrintCondition() : this(false, false, false, true, PrintMode.Preview)
        {
        }

        public ReportElementPrintCondition(bool isAnonymous, bool isPreliminary, bool isBlackAndWhite,
            bool isTemplateDefinedSettings, PrintMode printMode)
        {
            Anonymous = isAnonymous;
            Preliminary = isPreliminary;
            BlackAndWhite = isBlackAndWhite;
            UseTemplateDefinedSettings = isTemplateDefinedSettings;
            IsDirectPrint = GetDirectPrintValue(printMode);
        }

        /// <summary>
        /// DirectPrint, PrintSelectionDialog, Pdf and Xps map to true. Preview, PreviewDialog and
        /// any other value map to false.
        /// </summary>
        private bool GetDirectPrintValue(PrintMode printMode)
        {
            var isDirectPrint = false;
            switch (printMode)
            {
                case PrintMode.DirectPrint:
                case PrintMode.PrintSelectionDialog:
                case PrintMode.Pdf:
                case PrintMode.Xps:
                    isDirectPrint = true;
                    break;
            }

            return isDirectPrint;
        }
        
    }
}
