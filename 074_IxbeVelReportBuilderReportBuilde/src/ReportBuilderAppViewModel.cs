/*
 * Main-window view model for the report builder: it exposes the report content, the ribbon, fixed
 * window sizes and a title, and decides whether the window may close. Construction configures the
 * ribbon menu, sets the title from release info and subscribes to template file-name changes,
 * which prefix the title with the file name. On close it asks whether to save unsaved work. Once
 * closing is allowed, it copies the ribbon's quick-access headers into the application
 * configuration and saves it; this is the list the menu configurer reads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.ClientShell.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderApp.Interface;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using ILogger = ValdaVan.Modules.Common.Logger.Interface.ILogger;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderApp
{
    [GenerateLangText("ApplicationTitle", "ZalriVio REPORTS")]
    [GenerateLangText("ApplicationTitle_ForEvaluationOnly", "ZalriVio REPORTS - For Evaluation Only !")]
    [GenerateLangText("ApplicationTitle_ForEvaluation_Expires", " - Expires: ")]
    [GenerateLangText("SaveQuestionDialogTitle", "Save Template")]
    [GenerateLangText("SaveQuestionDialogText", "Do you want to save before proceeding?")]
    [RegisterType(typeof(IMainWindowViewModel))]
    [RegisterType(typeof(IReportBuilderAppVM))]
    [RegisterResource("Resources.xaml")]
    public class ReportBuilderAppViewModel : ViewModelBase, IRibbonMainWindowViewModel, IReportBuilderAppVM
    {
        private readonly IApplicationMenuConfigurer _applicationConfigurer;
        private readonly IReportTemplateHandler _reportTemplateHandler;
        private readonly IDialogService _dialogService;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly IStorageService _storageService;
        private readonly IReleaseInfo _releaseInfo;

        private readonly IApplicationConfiguration _configurationInfo;
        private readonly IGUIMessenger _messenger;

        public IReportBuilderViewModel Content { get;  private set; }

        public IRibbon WindowRibbon { get; private set; }
        
        /// <summary>
        /// Title is kept in ViewModelBase's value store under the key "Title", and only this class
        /// sets it.
        /// </summary>
        public string Title
        {
            get { return GetValue<string>("Title"); }
            private set { SetValue("Title", value); }
        }

        /// <summary>
        /// Fixed window limits: at least 800 by 600, starting at 1280 by 768.
        /// </summary>
        public double MinWidth
        {
            get { return 800; }
        }

        public double MinHeight
        {
            get { return 600; }
        }

        public double InitialWidth
        {
            get { return 1280; }
        }

        public double InitialHeight
        {
            get { return 768; }
        }

        public ReportBuilderAppViewModel(IReportBuilderViewModel content, IRibbon ribbon, IApplicationMenuConfigurer applicationConfigurer, IReportTemplateHandler reportTemplateHandler, IDialogService dialogService, IUndoRedoMediator undoRedoMediator, IStorageService storageService, IReleaseInfo releaseInfo, IApplicationConfiguration configurationInfo, IGUIMessenger  messenger)
        {
            _reportTemplateHandler = reportTemplateHandler;
            _applicationConfigurer = applicationConfigurer;
            // The ribbon is configured before most fields are set, so an exception from Configure
            // aborts creating the view model.
            _applicationConfigurer.Configure();
            _releaseInfo = releaseInfo;
            _configurationInfo = configurationInfo;
            Content = content;
            WindowRibbon = ribbon;
            _dialogService = dialogService;
            _undoRedoMediator = undoRedoMediator;
            _storageService = storageService;
            _messenger = messenger;
            // The title needs _releaseInfo, so it is computed only after that field is assigned.
            Title = GetMainWindowTitle();

            // From here on, each TemplateFileNameChangedEvent rebuilds the title through
            // TemplateFileNameUpdated.
            _messenger.Register<TemplateFileNameChangedEvent>(this, TemplateFileNameUpdated);
        }

        /// <summary>
        /// Returns false to keep the window open. With no unsaved changes it goes straight to
        /// saving settings; otherwise the user chooses Yes, No or Cancel.
        /// </summary>
        public bool CanWindowClose()
        {
            var isReadyToClose = true;
            if (_undoRedoMediator.IsDirty)
            {
                var result = _dialogService.ShowMessageBox(Lang.SaveQuestionDialogTitle(), Lang.SaveQuestionDialogText(), JalvetroMessageBoxButtons.YesNoCancel);
                switch (result)
                {
                    // Cancel keeps the window open and skips saving settings.
                    case JalvetroMessageBoxResult.Cancel:
                        isReadyToClose = false;
                        break;

                    // Yes saves through the storage service, which pulls the XML from
                    // RetrieveReportTemplateXml. Only a successful save clears the undo history; a
                    // failed save keeps the window open.
                    case JalvetroMessageBoxResult.Yes:
                        if (_storageService.TrySave(RetrieveReportTemplateXml))
                        {
                            _undoRedoMediator.ClearUndoRedoStack();
                        }
                        else
                        {
                            isReadyToClose = false;
                        }
                        break;

                    // No discards the changes by clearing the undo history and lets the window
                    // close. Any result not listed here leaves isReadyToClose true.
                    case JalvetroMessageBoxResult.No:
                        _undoRedoMediator.ClearUndoRedoStack();
                        break;
                }
            }

            // Settings are written only when closing goes ahead, so a cancelled close leaves the
            // stored quick-access list unchanged.
            if (isReadyToClose)
            {
                SaveQuickAccessToolBarItems();
                _configurationInfo.SaveConfiguration();
            }

            return isReadyToClose;
        }

        private string GetMainWindowTitle()
        {
            if (_releaseInfo.IsReleaseVersion)
            {
                return Lang.ApplicationTitle();
            }
            else
            {
                // Evaluation builds show an expiry 90 days after the build date, as a short date
                // in the current culture, joined to the two evaluation texts with single spaces.
                var expiryDate = _releaseInfo.BuildDate.AddDays(90).ToShortDateString();
                return string.Format("{0} {1} {2}", Lang.ApplicationTitle_ForEvaluationOnly(), Lang.ApplicationTitle_ForEvaluation_Expires(), expiryDate);
            }
        }

        void TemplateFileNameUpdated(TemplateFileNameChangedEvent e)
        {
            // A path such as reports\Sales.xml gives the prefix "Sales - ", while a null or empty
            // name gives no prefix and restores the plain title.
            var fileName = string.IsNullOrEmpty(e.FileName) ? string.Empty : string.Format("{0} - ", System.IO.Path.GetFileNameWithoutExtension(e.FileName)); 
            Title = string.Format("{0}{1}", fileName, GetMainWindowTitle());
        }

        /// <summary>
        /// Passed to TrySave as a callback, so the template is serialized only when the storage
        /// service asks for it, using the title that service supplies.
        /// </summary>
        private string RetrieveReportTemplateXml(string reportTitle)
        {
            return _reportTemplateHandler.SaveReportTemplate(reportTitle);
        }

        /// <summary>
        /// The template's title and description go to the storage service, as the Open command
        /// gives them, so a later Save writes them back.
        /// </summary>
        public void LoadTemplate(string templateXml)
        {
            ReportDocumentModelId documentModelId;
            _storageService.SetReportMetadataOnLoad(_reportTemplateHandler.LoadReportTemplate(templateXml, out documentModelId));
        }

        private void SaveQuickAccessToolBarItems()
        {
            // The saved list is rebuilt from scratch, so removed quick-access items drop out, and
            // an empty ribbon list leaves it empty.
            _configurationInfo.QuickAccessToolBarItems.Clear();
            if (WindowRibbon.QuickAccessMenuItems.Count > 0)
            {
                foreach (IMenuItem item in WindowRibbon.QuickAccessMenuItems)
                {
                    _configurationInfo.QuickAccessToolBarItems.Add(item.Header);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Each key read here matches a GenerateLangText attribute on the class; a key missing
            /// from the resource set throws.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilderApp.ReportBuilderAppViewModel", typeof(ReportBuilderAppViewModel).Assembly);

            public static string ApplicationTitle()
            {
                return GetString("ApplicationTitle");
            }

            public static string ApplicationTitle_ForEvaluationOnly()
            {
                return GetString("ApplicationTitle_ForEvaluationOnly");
            }

            public static string ApplicationTitle_ForEvaluation_Expires()
            {
                return GetString("ApplicationTitle_ForEvaluation_Expires");
            }

            public static string SaveQuestionDialogTitle()
            {
                return GetString("SaveQuestionDialogTitle");
            }

            public static string SaveQuestionDialogText()
            {
                return GetString("SaveQuestionDialogText");
            }

            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
