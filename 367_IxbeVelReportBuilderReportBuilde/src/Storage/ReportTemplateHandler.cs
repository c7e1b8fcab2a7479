/*
 * Converts report templates between the in-memory report document model and their XML text form,
 * and keeps the current-document holder and the undo history in step with each change. Loading
 * deserializes XML into the Document tree, builds a fresh model through the document service and
 * fills it with the injected loader. Saving asks the injected saver for a Document built from the
 * current model and then serializes it. Report title and description travel as one string joined
 * by "[end]": loading produces it and saving splits it with DecodeReportMetdata. Creating or
 * loading a template replaces the current model and then clears the undo/redo stack.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    /// <summary>
    /// Manages report template.
    /// </summary>
    [RegisterType(typeof(IReportTemplateHandler))]
    [GenerateLangText("LoadReportTemplateErrorMessageBoxTitle", "Open report template error.")]
    [GenerateLangText("LoadReportTemplateErrorMessageBoxDescription", "Not possible to open given report template invalid format.")]
    public class ReportTemplateHandler : IReportTemplateHandler, IDependency
    {
        private readonly IReportDocumentService _reportDocumentService;
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IDialogService _dialogService;
        private readonly IMultiPageElementCoordinator _multiPageElementCoordinator;
        private readonly IModelLoader _otoDotLoader;
        private readonly IModelSaver _otoDotSaver;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly ILogger _logger;
        /// <summary>
        /// The serializer is created by each handler rather than injected; TryDeserialize when
        /// loading and TrySerialize when saving both go through this one instance.
        /// </summary>
        private OtoReportSerializer _otoReportSerializer = new OtoReportSerializer();

        /// <summary>
        /// Initialises a new instance of the <see cref="ReportTemplateHandler"/> class.
        /// </summary>
        /// <param name="document">The report document service.</param>
        /// <param name="currentReportDocument">The current report document.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="undoRedoMediator">The undo redo mediator.</param>
        /// <param name="modelLoader">The model loader.</param>
        /// <param name="modelSaver">the model saver.</param>
        /// <param name="multiPageElementCoordinator">The multi page element coordinator.</param>
        /// <param name="logger">The logger.</param>
        public ReportTemplateHandler(
            IReportDocumentService document,
            ICurrentReportDocument currentReportDocument,
            IDialogService dialogService,
            IUndoRedoMediator undoRedoMediator,
            IModelLoader modelLoader,
            IModelSaver modelSaver,
            IMultiPageElementCoordinator multiPageElementCoordinator,
            ILogger logger)
        {
            this._reportDocumentService = document;
            this._currentReportDocument = currentReportDocument;
            this._dialogService = dialogService;
            this._undoRedoMediator = undoRedoMediator;
            this._otoDotLoader = modelLoader;
            this._otoDotSaver = modelSaver;
            this._multiPageElementCoordinator = multiPageElementCoordinator;
            this._logger = logger;
        }

        /// <inheritdoc />
        public void NewReportTemplate()
        {
            // Size and margins are read from the outgoing current document before it is replaced,
            // so the new template keeps those page settings; reading them after SetReportDocument
            // would return the new model's values instead.
            double width = this._currentReportDocument.ReportDocument.PageWidth;
            double height = this._currentReportDocument.ReportDocument.PageHeight;
            System.Windows.Thickness pageMargin = new System.Windows.Thickness(
                this._currentReportDocument.ReportDocument.PageMarginLeft,
                this._currentReportDocument.ReportDocument.PageMarginTop,
                this._currentReportDocument.ReportDocument.PageMarginRight,
                this._currentReportDocument.ReportDocument.PageMarginBottom);

            // The fresh model receives the copied size and margins as two commands, each with its
            // own TransactionId, and processes them before it becomes current.
            IReportDocumentModel reportDocumentModel = this._reportDocumentService.New(this._multiPageElementCoordinator);
            reportDocumentModel.Process(new SetPageSizeCommand(new TransactionId(), reportDocumentModel.Id, width, height));
            reportDocumentModel.Process(new SetPageMarginCommand(new TransactionId(), reportDocumentModel.Id, pageMargin.Left, pageMargin.Top, pageMargin.Right, pageMargin.Bottom));
            this._currentReportDocument.SetReportDocument(reportDocumentModel);
            // The undo/redo history is emptied only after the new model becomes current, so it
            // holds no entries from the earlier document.
            this._undoRedoMediator.ClearUndoRedoStack();
        }

        /// <inheritdoc/>
        public string LoadReportTemplate(string xmlInput, out ReportDocumentModelId reportId)
        {
            Document document;
            // A failed parse and a parse that yields a null document both fall through to the
            // error path below; the document service is not touched in either case.
            if (this._otoReportSerializer.TryDeserialize(xmlInput, out document) && document != null)
            {
                IReportDocumentModel reportDocumentModel = this._reportDocumentService.New(this._multiPageElementCoordinator);
                // The debug text is set before the loader fills the model, and it names this
                // handler's DebugString as the creator.
                reportDocumentModel.DebugString = this.GetDebugStringForReportDocumentModel();
                this._otoDotLoader.Load(document, reportDocumentModel);
                this._currentReportDocument.SetReportDocument(reportDocumentModel);
                this._undoRedoMediator.ClearUndoRedoStack();

                reportId = reportDocumentModel.Id;
                // Title and description are joined by "[end]", and a null value concatenates as
                // empty; a Document with neither value gives "[end]", which DecodeReportMetdata
                // splits back into two empty strings.
                return document.ReportTitle + "[end]" + document.ReportDescription;
            }

            // On failure the error is logged, a localized message box is shown, reportId is set to
            // null and an empty string is returned; the current document is left as it was.
            this._logger.WriteError("Error while loading report template. Invalid document format.");
            this._dialogService.ShowMessageBox(Lang.LoadReportTemplateErrorMessageBoxTitle(), Lang.LoadReportTemplateErrorMessageBoxDescription());
            reportId = null;
            return string.Empty;
        }

        private string GetDebugStringForReportDocumentModel()
        {
            // If the creator did not set DebugString, the fallback text is used, giving "Created
            // by: Unknown ReportTemplateHandler".
            string creatorDebugString = this.DebugString ?? "Unknown ReportTemplateHandler";
            return $"Created by: {creatorDebugString}";
        }

        /// <inheritdoc/>
        public ReportDocumentModelId UnloadReport(ReportDocumentModelId reportId)
        {
            // The model is deleted from the service first. The current document is replaced only
            // when it is the one being unloaded, either by the model that Delete returned or, if
            // that is null, by a new empty model.
            IReportDocumentModel documentModel = this._reportDocumentService.Delete(reportId);

            if (this._currentReportDocument.ReportDocument.Id == reportId)
            {
                this._currentReportDocument.SetReportDocument(documentModel ?? this._reportDocumentService.New(this._multiPageElementCoordinator));
            }

            // Returns the id of whatever model is current afterwards; that id is unchanged when a
            // different report was unloaded.
            return this._currentReportDocument.ReportDocument.Id;
        }

        /// <inheritdoc/>
        public string SaveReportTemplate(string reportMetadata)
        {
            string output;

            IReportDocumentModel reportDocumentModel = this._currentReportDocument.ReportDocument;
            string reportDescription;
            // reportMetadata must not be null, because DecodeReportMetdata calls Split on it
            // directly.
            string reportTitle = DecodeReportMetdata(reportMetadata, out reportDescription);
            Document document = this._otoDotSaver.Save(reportDocumentModel, reportTitle, reportDescription);
            // A failed serialization is logged and raised as an InvalidOperationException, so
            // callers get either the XML text or an exception.
            if (this._otoReportSerializer.TrySerialize(document, out output))
            {
                return output;
            }

            this._logger.WriteError("Error while saving report template. Invalid document.");
            throw new InvalidOperationException("Current document is invalid");
        }

        /// <summary>
        /// Gets or sets a text that describes the creator of this instance.
        /// </summary>
        public string DebugString { get; set; }

        private static string DecodeReportMetdata(string reportTitle, out string description)
        {
            string[] separator = { "[end]" };

            // Only a split into exactly two parts is used. "Sales[end]Monthly totals" gives the
            // title "Sales" and the description "Monthly totals", while "Sales" alone (one part)
            // or "a[end]b[end]c" (three parts) leaves both empty.
            string[] metaData = reportTitle.Split(separator, StringSplitOptions.None);
            string title = string.Empty;
            description = string.Empty;
            if (metaData.Length == 2)
            {
                title = metaData[0];
                description = metaData[1];
            }

            return title;
        }

        /// <summary>
        /// Contain all translatable text in this class.
        /// </summary>
        /// <remarks>If you want to see output from this you need to include -LangTool in your projects post build event.</remarks>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Get LoadReportTemplateErrorMessageBoxTitle.
            /// </summary>
            /// <returns>Open report template error.</returns>
            public static string LoadReportTemplateErrorMessageBoxTitle()
            {
                // Looks the key up in the resource set named after ReportTemplateHandler in its
                // own assembly; a missing key throws instead of passing null to the message box.
                string result = _rm.GetString("LoadReportTemplateErrorMessageBoxTitle");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: LoadReportTemplateErrorMessageBoxTitle");
                }

                return result;
            }

            /// <summary>
            /// Get LoadReportTemplateErrorMessageBoxDescription.
            /// </summary>
            /// <returns>Not possible to open given report template invalid format.</returns>
            public static string LoadReportTemplateErrorMessageBoxDescription()
            {
                string result = _rm.GetString("LoadReportTemplateErrorMessageBoxDescription");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: LoadReportTemplateErrorMessageBoxDescription");
                }

                return result;
            }

            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Storage.ReportTemplateHandler", typeof(ReportTemplateHandler).Assembly);
        }
    }
}
