/*
 * Describes the writable RTF text element to the report builder. It publishes one element
 * definition with default box-format settings, creates element view models through a factory, and
 * registers a settings editor. Before an element is created, PrepareCreateElement asks the user
 * for an .rtf save location, stores it in the element settings, and returns true only if a
 * non-blank path was chosen. A save dialog is built in the constructor and rebuilt on every
 * PrepareCreateElement call, and the most recent one is the instance handed to the settings
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.SettingEditor;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{

    /// <summary>
    /// Registered under both provider interfaces, so this class supplies the definitions and also
    /// the settings editor registration.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("Name", "Writable Text Element")]
    [GenerateLangText("RtfTextElementTag_Basic", "Basic")]
    [GenerateLangText("ShowTail_Display", "Show Tail Element")]
    [GenerateLangText("ShowTail_Description", "If Checked, tail element will appear on overflow page at the end of the document")]
    [GenerateLangText("RtfSaveDialogFilter", "Rtf Files|*.rtf")]
    [GenerateLangText("RtfSaveDialogTitle", "Choose Rtf file to store text")]
    [GenerateLangText("RtfEditor_DisplayName", "Rtf Text Settings")]
    public class RtfTextElementDefinitionProvider : IReportElementSettingsProvider, IReportElementDefinitionProvider
    {
        /// <summary>
        /// Key under which the default box-format settings set is stored.
        /// </summary>
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";
        /// <summary>
        /// Subfolder combined with the common application data folder to give the save dialog its
        /// starting folder.
        /// </summary>
        public const string JALTATEC_SHARED_FOLDER = @"Jaltatec\Shared";

        private readonly IObjectFactory<IRtfTextElementViewModel> _factory;
        private readonly IBoxFormatSettings _boxFormatSettings;
        private readonly IObjectFactory<IRtfTextElementSettingsEditorDefinitionProvider> _rtfSettingEditor;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Computed once in the constructor and applied only when the folder exists.
        /// </summary>
        private readonly string _jaltatecSharedPath;
        /// <summary>
        /// Replaced on every PrepareCreateElement call. It stays null when the dialog service
        /// returns no dialog.
        /// </summary>
        private ISaveFileDialog _saveFileDialog;


        /// <summary>
        /// Type identifier shared by ElementType, the published definition and the default
        /// settings.
        /// </summary>
        public const string ElementTypeName = "JalvetroReportBuilder.ElementDefinitions.RtfTextElement";
        public string ElementType => ElementTypeName;

        /// <summary>
        /// The same constant is stamped into the default settings and reported as ElementVersion,
        /// so the two always agree.
        /// </summary>
        const int SettingsVersion = 1;
        public int ElementVersion => SettingsVersion;

        public RtfTextElementDefinitionProvider(IBoxFormatSettings boxFormatSettings, IObjectFactory<IRtfTextElementViewModel> factory, IDialogService dialogService, IObjectFactory<IRtfTextElementSettingsEditorDefinitionProvider> rtfSettingEditorFactory)
        {
            _boxFormatSettings = boxFormatSettings;
            _factory = factory;
            _dialogService = dialogService;
            _rtfSettingEditor = rtfSettingEditorFactory;
            _jaltatecSharedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JALTATEC_SHARED_FOLDER);
            // Created here so that RegisterSettingsEditors has a dialog even before
            // PrepareCreateElement has ever run.
            _saveFileDialog = CreateSaveFileDialog();
        }
        
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // The definition carries a single tag.
            var tags = new List<string> { Lang.RtfTextElementTag_Basic()};
            return new List<ReportElementDefinition>
                    {
                        new ReportElementDefinition(
                            Lang.Name(),
                            ElementType,
                            GetDefaultReportElementSettings(),
                            tags)

                    };
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed, settingsUpdater is not null and the
        /// chosen name is not blank. For example, confirming C:\a.rtf stores that path under
        /// RtfTextFilepathKey and returns true, while cancelling leaves path null and returns
        /// false.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            string path = null;
            // A fresh dialog is created on each call, and it also replaces the instance later
            // passed to the settings editor.
            _saveFileDialog = CreateSaveFileDialog();
            if (_saveFileDialog != null)
            {
                // The pattern match fails on a null result, and that case is handled the same way
                // as a cancel.
                if (_saveFileDialog.ShowDialog() is bool status)
                {
                    if (status == true)
                    {
                        // Returns before anything is stored, even though the user confirmed.
                        if (settingsUpdater == null)
                        {
                            return false;
                        }

                        path = _saveFileDialog.FileName;
                        // The key is stored even for a blank file name, but the return check below
                        // then yields false.
                        settingsUpdater.SetStringSetting("RtfTextFilepathKey", path);
                        
                    }
                }
            }
            // Null, empty and whitespace paths all count as "no file chosen".
            return !string.IsNullOrWhiteSpace(path);
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            IRtfTextElementSettingsEditorDefinitionProvider rtfSettingEditor = _rtfSettingEditor.CreateInstance();
            // Receives the display name, an empty second argument, and whichever save dialog was
            // created most recently.
            rtfSettingEditor.Initialize(Lang.RtfEditor_DisplayName(), string.Empty, _saveFileDialog);
            editorDefinitionRegistrator.RegisterSettingsEditor(rtfSettingEditor);
        }

        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            // The defaults hold one settings set under BOX_FORMAT_SETTING_KEY, built from
            // Colors.Black and 0d.
            return new ReportElementSettingsVO(ElementType, SettingsVersion)
                        .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings(Colors.Black, 0d));
        }

        private ISaveFileDialog CreateSaveFileDialog()
        {
            ISaveFileDialog saveFileDialog = _dialogService.GetSaveFileDialog();
            if (saveFileDialog != null)
            {
                saveFileDialog.DefaultExt = ".rtf";
                saveFileDialog.Filter = Lang.RtfSaveDialogFilter();
                saveFileDialog.Title = Lang.RtfSaveDialogTitle();
                // When the shared folder is missing, InitialDirectory is left unset and the dialog
                // keeps its own default.
                if (Directory.Exists(_jaltatecSharedPath))
                {
                    saveFileDialog.InitialDirectory = _jaltatecSharedPath;
                }
            }

            return saveFileDialog;
        }

        /// <summary>
        /// Follows the same pattern as the dialog's Lang class: a missing key throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string Name()
            {
                var value = _rm.GetString("Name");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }
                return value;
            }
            public static string RtfTextElementTag_Basic()
            {
                var value = _rm.GetString("RtfTextElementTag_Basic");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RtfTextElementTag_Basic");
                }
                return value;
            }
            public static string ShowTail_Display()
            {
                var value = _rm.GetString("ShowTail_Display");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowTail_Display");
                }
                return value;
            }
            public static string ShowTail_Description()
            {
                var value = _rm.GetString("ShowTail_Description");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowTail_Description");
                }
                return value;
            }
            public static string RtfSaveDialogFilter()
            {
                var value = _rm.GetString("RtfSaveDialogFilter");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RtfSaveDialogFilter");
                }
                return value;
            }
            public static string RtfSaveDialogTitle()
            {
                var value = _rm.GetString("RtfSaveDialogTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RtfSaveDialogTitle");
                }
                return value;
            }
            public static string RtfEditor_DisplayName()
            {
                var value = _rm.GetString("RtfEditor_DisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RtfEditor_DisplayName");
                }
                return value;
            }
            static readonly global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager(typeof(RtfTextElementDefinitionProvider));
        }
    }
}
