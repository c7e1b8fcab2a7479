/*
 * Describes the PDF report element to the report builder and creates its view models.
 * GetDefinitions offers one definition whose settings hold an empty file path.
 * PrepareCreateElement asks the user for a PDF file before an element is placed and stores its
 * path. RegisterSettingsEditors adds a file-open editor for later changes to that path. All three
 * work on the same setting key, "FilePath", which equals PdfElementViewModel.PDF_PATH, so the view
 * model reads the path that was chosen. The dialog service and the view model factory come in
 * through the constructor.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Settings.FileOpenSettingEditor;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement
{
    [GenerateLangText("Tag_Basic",                "Basic")]
    [GenerateLangText("Name",                     "PDF Element")]
    [GenerateLangText("PdfOpenDialogFilter",      "Pdf Files|*.pdf")]
    [GenerateLangText("PdfOpenDialogTitle",       "Open Pdf File")]
    [GenerateLangText("PdfEditorName",            "Pdf File")]
    [GenerateLangText("PdfEditorDescription",     "Location of Pdf File")]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class PdfElementDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Type identifier placed in the definition and in its default settings, and also returned
        /// by ElementType, so all three agree.
        /// </summary>
        public const string ELEMENT_TYPE = "JalvetroReportBuilder.ElementDefinitions.PdfElement";


        /// <summary>
        /// Localized text lookups. Each method reads one key from the resource set named after this
        /// class and throws InvalidOperationException when the key is missing, instead of returning
        /// null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private
        static class Lang {
            public static string Tag_Basic               () { return _rm.GetString("Tag_Basic")              ?? throw new System.InvalidOperationException("Could not find string resource with key: Tag_Basic"); }
            public static string Name                    () { return _rm.GetString("Name")                   ?? throw new System.InvalidOperationException("Could not find string resource with key: Name"); }
            public static string PdfOpenDialogFilter     () { return _rm.GetString("PdfOpenDialogFilter")    ?? throw new System.InvalidOperationException("Could not find string resource with key: PdfOpenDialogFilter"); }
            public static string PdfOpenDialogTitle      () { return _rm.GetString("PdfOpenDialogTitle")     ?? throw new System.InvalidOperationException("Could not find string resource with key: PdfOpenDialogTitle"); }
            public static string PdfEditorName           () { return _rm.GetString("PdfEditorName")          ?? throw new System.InvalidOperationException("Could not find string resource with key: PdfEditorName"); }
            public static string PdfEditorDescription    () { return _rm.GetString("PdfEditorDescription")   ?? throw new System.InvalidOperationException("Could not find string resource with key: PdfEditorDescription"); }
            private
            static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement.PdfElementDefinitionProvider", typeof(PdfElementDefinitionProvider).Assembly);
        }

        private readonly IObjectFactory<IPdfElementViewModel>   _pdfElementFactory;
        private readonly IDialogService                         _dialogService;

        public PdfElementDefinitionProvider(IObjectFactory<IPdfElementViewModel> pdfElementFactory, IDialogService dialogService)
        {
            _pdfElementFactory =  pdfElementFactory;
            _dialogService = dialogService;
        }

        #region [IReportElementDefinitionProvider Members]

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string>
            {
                Lang.Tag_Basic(),
            };

            // The default settings carry version ElementVersion and an empty path. An empty path
            // makes PdfElementViewModel skip loading, so an element with no file chosen shows no
            // pages.
            var settings = new ReportElementSettingsVO(ELEMENT_TYPE, ElementVersion)
                .SetStringSetting(PdfElementViewModel.PDF_PATH, string.Empty);

            return new List<ReportElementDefinition>
                {
                    new ReportElementDefinition(Lang.Name(), ELEMENT_TYPE, settings, tags)
                };
        }

        #endregion [IReportElementDefinitionProvider Members]
        #region [IReportElementProvider Members]

        public IReportElement CreateElement()
        {
            // Each call asks the factory for an instance; no settings are applied here.
            return _pdfElementFactory.CreateInstance();
        }

        /// <summary>
        /// Returns true only when the user confirms the dialog and a settings object was passed. A
        /// cancelled dialog (false), a dialog closed with no result (null) or a null
        /// settingsUpdater all return false, and in the null case the dialog is still shown first.
        /// The chosen path is written under "FilePath", the key the view model reads.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            var dialog = _dialogService.GetOpenFileDialog();
            dialog.DefaultExt = ".pdf";
            dialog.Filter = Lang.PdfOpenDialogFilter();

            dialog.Title = Lang.PdfOpenDialogTitle();

            var showResult = dialog.ShowDialog();

            if (showResult.HasValue)
            {
                if (showResult == true)
                {
                    if(settingsUpdater == null)
                    {
                        return false;
                    }
                    settingsUpdater.SetStringSetting("FilePath", dialog.FileName);
                    return true;
                }
            }

            return false;
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var filePathEditor = new FileOpenEditorDefinition(_dialogService);
            // Binds the editor to the same "FilePath" key with an empty default, and gives it the
            // same dialog service that PrepareCreateElement uses.
            filePathEditor.Initialize("FilePath", Lang.PdfEditorName() ,Lang.PdfEditorDescription(), string.Empty);
            editorDefinitionRegistrator.RegisterSettingsEditor(filePathEditor);
        }

        public string ElementType { get { return ELEMENT_TYPE; } }
        /// <summary>
        /// Version stamped into the default settings built by GetDefinitions.
        /// </summary>
        public int ElementVersion { get { return 1; } }
        #endregion [IReportElementProvider Members]
    }
}
