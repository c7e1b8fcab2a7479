/*
 * Exposes the report designer's New, Save, Save As, Open and Help actions as WPF commands, each a
 * DelegateCommand over a private handler created in the constructor. The save paths hand
 * IStorageService a callback that turns report metadata into template XML via
 * IReportTemplateHandler, and they clear the undo/redo stack only when the storage service reports
 * success. The open path feeds loaded XML into the template handler and returns its metadata to
 * the storage service. Every handler catches all exceptions and logs them; new, save and open also
 * show a localized message box. Feature tracking follows each action that completes without an
 * exception.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Framework.DialogService.Interface;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Common.HelpProvider.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(IReportTemplateCommands))]
    [GenerateLangText("Save_Error_Title", "Error saving template")]
    [GenerateLangText("Save_Error_Description", "Error saving report template: {0}")]
    [GenerateLangText("Open_Error_Title", "Error Opening Report Template")]
    [GenerateLangText("Open_Error_Description", "Exception Occurred: {0}")]
    [GenerateLangText("SaveQuestionDialogTitle", "Save Template")]
    [GenerateLangText("SaveQuestionDialogText", "Do you want to save before proceeding?")]
    public class ReportTemplateCommands : IReportTemplateCommands, ISingletonInScopeDependency
    {
        private readonly IDialogService _dialogService;
        private readonly IReportTemplateHandler _reportTemplateHandler;
        private readonly IStorageService _storageService;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly ILogger _logger;
        private readonly IHelpProvider _helpProvider;
        private ValdaVan.Modules.Common.Tracking.Interface.ITracking _tracker;


        public ICommand NewCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }

        public ICommand SaveAsCommand { get; private set; }

        public ICommand OpenCommand { get; private set; }

        public ICommand ShowHelpCommand { get; private set; }

        public ReportTemplateCommands(IDialogService dialogService, IReportTemplateHandler reportTemplateHandler, IStorageService storageService, IUndoRedoMediator undoRedoMediator, ILogger logger, IHelpProvider helpProvider, ValdaVan.Modules.Common.Tracking.Interface.ITracking tracker)
        {
            _dialogService = dialogService;
            _reportTemplateHandler = reportTemplateHandler;
            _storageService = storageService;
            _undoRedoMediator = undoRedoMediator;
            _logger = logger;
            _helpProvider = helpProvider;
            _tracker = tracker;

            // The private setters are used only here, so each command object stays the same for
            // the lifetime of this instance.
            NewCommand = new DelegateCommand(CreateNewReportTemplate);
            SaveCommand = new DelegateCommand(SaveReportTemplate);
            SaveAsCommand = new DelegateCommand(SaveAsReportTemplate);
            OpenCommand = new DelegateCommand(SelectAndOpenReportTemplate);
            ShowHelpCommand = new DelegateCommand(ShowHelpWindow);
        }

        /// <summary>
        /// Starts a second process from the entry assembly's file path, giving a fresh instance of
        /// the application instead of clearing the current report; a failure reuses the open error
        /// texts for the message box.
        /// </summary>
        [ExcludeFromCodeCoverage]      
        private void CreateNewReportTemplate()
        {
            try
            {
                var newProcess = new System.Diagnostics.Process();
                newProcess.StartInfo.FileName = System.Reflection.Assembly.GetEntryAssembly().Location;
                newProcess.Start();
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Settings, Features.NewReport));
            }
            catch (System.Exception ex)
            {
                _logger.WriteError($"Error while creating new report template - \n{ex.ToString()}");
                _dialogService.ShowMessageBox(Lang.Open_Error_Title(), Lang.Open_Error_Description(ex.Message));
            }
        }

        /// <summary>
        /// Help failures are only logged; no message box is shown, unlike the other handlers.
        /// </summary>
        private void ShowHelpWindow()
        {
            try
            {
                _helpProvider.ShowHelp();
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Help, Features.OpenHelpHomeMenuMenu));
            }
            catch (System.Exception ex)
            {
                _logger.WriteError($"Error while showing help - \n{ex.ToString()}");
            }
        }

        /// <summary>
        /// Tracking runs whenever TrySave returns without throwing, including when it returns
        /// false, while the undo/redo stack is cleared only on true, so an unsaved report keeps its
        /// history.
        /// </summary>
        private void SaveReportTemplate()
        {
            try
            {
                // RetrieveReportTemplateXml is passed as a delegate; the storage service supplies
                // the metadata string and receives the template XML from it.
                if (_storageService.TrySave(RetrieveReportTemplateXml))
                {
                    _undoRedoMediator.ClearUndoRedoStack();
                }
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Use, Features.SaveReport));
                _tracker.TrackFeatureStop(Features.TemplateAuthoring.ToString());
            }
            catch (System.Exception ex)
            {
                _logger.WriteError($"Error while saving report template - \n{ex.ToString()}");
                _dialogService.ShowMessageBox(Lang.Save_Error_Title(), Lang.Save_Error_Description(ex.Message));
            }
        }

        /// <summary>
        /// Same flow as Save, with TrySave's second argument set to true. Afterwards it stops the
        /// CreateTemplate and CreateNewTemplate tracking features and then starts CreateNewTemplate
        /// again; swapping the last two calls would leave that feature stopped.
        /// </summary>
        private void SaveAsReportTemplate()
        {
            try
            {
                if (_storageService.TrySave(RetrieveReportTemplateXml, true))
                {
                    _undoRedoMediator.ClearUndoRedoStack();
                }
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Use, Features.SaveReportAs));
                _tracker.TrackFeatureStop(Features.CreateTemplate.ToString());
                _tracker.TrackFeatureStop(Features.CreateNewTemplate.ToString());
                _tracker.TrackFeatureStart(Features.CreateNewTemplate.ToString());
            }
            catch (System.Exception ex)
            {
                _logger.WriteError($"Error while saving (Save As) report template - \n{ex.ToString()}");
                _dialogService.ShowMessageBox(Lang.Save_Error_Title(), Lang.Save_Error_Description(ex.Message));
            }
        }

        /// <summary>
        /// Adapter with the delegate shape TrySave expects; it only forwards to the template
        /// handler's SaveReportTemplate.
        /// </summary>
        private string RetrieveReportTemplateXml(string reportMetadata)
        {
            return _reportTemplateHandler.SaveReportTemplate(reportMetadata);
        }

        private void SelectAndOpenReportTemplate()
        {
            try
            {
                string xml;
                // A load that returns false, and an empty or null XML string, both skip loading
                // and record no tracking.
                if (_storageService.TryLoad(out xml))
                {
                    if (!string.IsNullOrEmpty(xml))
                    {
                        ReportDocumentModelId documentId;
                        // The metadata returned by LoadReportTemplate is passed to
                        // SetReportMetadataOnLoad before tracking starts CreateTemplate.
                        string reportMetadata = _reportTemplateHandler.LoadReportTemplate(xml, out documentId);
                        _storageService.SetReportMetadataOnLoad(reportMetadata);
                        _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Use, Features.OpenReport));
                        _tracker.TrackFeatureStart(Features.CreateTemplate.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                _logger.WriteError($"Error while opening report template - \n{ex.ToString()}");
                _dialogService.ShowMessageBox(Lang.Open_Error_Title(), Lang.Open_Error_Description(ex.Message));
            }
        }

        /// <summary>
        /// Resource lookups for the keys in the class's GenerateLangText attributes, read from the
        /// resource named after ReportTemplateCommands; a missing key throws
        /// InvalidOperationException.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        { 
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Storage.ReportTemplateCommands", typeof(ReportTemplateCommands).Assembly);

            public static string Save_Error_Title()
            {
                string s = _rm.GetString("Save_Error_Title");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Save_Error_Title"); }
                return s;
            }

            /// <summary>
            /// Formats the resource text with the exception message in {0}; for example, the
            /// default text with the message Access denied yields Error saving report template:
            /// Access denied.
            /// </summary>
            public static string Save_Error_Description(object p0)
            {
                string s = _rm.GetString("Save_Error_Description");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Save_Error_Description"); }
                return string.Format(s, p0);
            }

            public static string Open_Error_Title()
            {
                string s = _rm.GetString("Open_Error_Title");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Open_Error_Title"); }
                return s;
            }

            /// <summary>
            /// Same pattern as the save description, using the Exception Occurred: {0} text.
            /// </summary>
            public static string Open_Error_Description(object p0)
            {
                string s = _rm.GetString("Open_Error_Description");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: Open_Error_Description"); }
                return string.Format(s, p0);
            }

            public static string SaveQuestionDialogTitle()
            {
                string s = _rm.GetString("SaveQuestionDialogTitle");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: SaveQuestionDialogTitle"); }
                return s;
            }

            public static string SaveQuestionDialogText()
            {
                string s = _rm.GetString("SaveQuestionDialogText");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: SaveQuestionDialogText"); }
                return s;
            }
        }
    }
}
