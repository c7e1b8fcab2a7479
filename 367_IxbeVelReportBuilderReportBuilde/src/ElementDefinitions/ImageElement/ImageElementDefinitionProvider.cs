/*
 * Describes the image report element to the builder: it offers one definition, tagged Basic, whose
 * default settings hold only the element type and version. It builds element view models through
 * an injected factory and registers one settings editor. Before an element is created,
 * PrepareCreateElement shows the open-file dialog. If the user confirms, it writes the chosen
 * file's path and add-mode into the settings, and for the embedding modes also the file's bytes.
 * ImageElementViewModel later reads these back under the same keys. The same dialog instance is
 * handed to the settings editor, so both share one dialog object.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.SettingEditor;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement
{
    [GenerateLangText("ImageName", "Image Element")]
    [GenerateLangText("ImageEditor_DisplayName", "Image Settings")]
    [GenerateLangText("ImageEditor_Description", "Select new image file.")]
    [GenerateLangText("ImageOpenDialogFilter", "Image Files|*.png;*.jpg|All Files|*.*")]
    [GenerateLangText("ImageOpenDialogTitle", "Open Image File")]
    [GenerateLangText("ImageElementTag_Basic", "Basic")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class ImageElementDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Shared dialog: PrepareCreateElement reads its result, and RegisterSettingsEditors passes
        /// it on to the editor definition.
        /// </summary>
        private readonly IOpenFileDialogEx _openFileDialog;
        private readonly IObjectFactory<IImageElementSettingsEditorDefinitionProvider> _imageSettingEditor;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditor;
        private readonly IObjectFactory<IImageElementVMInternal> _imageElementFactory;
        /// <summary>
        /// Written into each default settings object and exposed as ElementVersion, so stored
        /// settings carry the version they were made with.
        /// </summary>
        private static readonly int _settingsVersion = 1;

        public string ElementType => "JalvetroReportBuilder.ElementDefinitions.ImageElement";
        public int ElementVersion => _settingsVersion;

        public ImageElementDefinitionProvider(IDialogService dialogService,
                                              IObjectFactory<IImageElementVMInternal> imageElementFactory,
                                              IOpenFileDialogEx openFileDialog,
                                              IObjectFactory<IImageElementSettingsEditorDefinitionProvider> imageSettingEditorFactory,
                                              IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinition)
        {
            _imageElementFactory = imageElementFactory;
            _openFileDialog = openFileDialog;
            _imageSettingEditor = imageSettingEditorFactory;
            _boolSettingEditor = boolSettingEditorDefinition;
        }

        /// <summary>
        /// Each call asks the factory for an instance; the element gets its content later through
        /// Initialize or SettingsUpdated with the stored settings.
        /// </summary>
        public IReportElement CreateElement() => _imageElementFactory.CreateInstance();

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // Only type and version are set here; the image data and path come later from
            // PrepareCreateElement.
            var defaultElementSettings = new ReportElementSettingsVO(ElementType, _settingsVersion);

            List<string> reportElementTags = new List<string>();
            reportElementTags.Add(Lang.ImageElementTag_Basic());

            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.ImageName(), ElementType, defaultElementSettings,
                                            reportElementTags)
            };
        }

        /// <summary>
        /// Returns true only when the user confirmed the dialog, the file bytes were read and
        /// settingsUpdater is not null. A cancelled or closed dialog leaves fileData null, so the
        /// result is false and no element should be created.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            var fileData = default(byte[]);
            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation.
            bool? showed = _openFileDialog.ShowDialog();
            if (showed.HasValue && showed.Value)
            {
                fileData = _openFileDialog.ReadAllBytes();
                var addFileType = _openFileDialog.AddFileType;
                var fileName = _openFileDialog.FileName;
                // The file has already been read at this point, but with no settings target there
                // is nowhere to store it, so creation is refused.
                if (settingsUpdater == null)
                    return false;

                SetImageDetails(settingsUpdater, fileData, addFileType, fileName);
            }
            return fileData != null;
        }

        /// <summary>
        /// Content type and path are written for every mode, so the view model can rebuild relative
        /// paths and choose its loading strategy. Bytes are stored only for the two embedding
        /// modes. For example, FileReference stores the path but no bytes, so the image is re-read
        /// from disk on each load.
        /// </summary>
        private static void SetImageDetails(IReportElementSettings settingsUpdater,
                                            byte[] imageData, AddFileType addAsType, string filePath)
        {
            // Stored as the enum name, which ImageElementViewModel.ParseSetting parses back with
            // Enum.TryParse.
            settingsUpdater.SetStringSetting(ImageElementViewModel.IMAGE_CONTENTTYPE_KEY, addAsType.ToString());
            settingsUpdater.SetStringSetting(ImageElementViewModel.IMAGE_PATH, filePath);
            switch (addAsType)
            {
                case AddFileType.FileReference:
                    settingsUpdater.SetStringSetting(ImageElementViewModel.IMAGE_PATH, filePath);
                    break;

                case AddFileType.EmbedAndSaveFileReference:
                    settingsUpdater.SetByteArraySetting(ImageElementViewModel.IMAGE_SETTING_KEY, imageData);
                    settingsUpdater.SetStringSetting(ImageElementViewModel.IMAGE_PATH, filePath);
                    break;

                // For this mode the path stays in the settings, but the view model reads only the
                // embedded bytes.
                case AddFileType.EmbedWithoutSavedFileReference:
                    settingsUpdater.SetByteArraySetting(ImageElementViewModel.IMAGE_SETTING_KEY, imageData);
                    break;
            }
        }

        /// <summary>
        /// Creates a fresh editor definition and initializes it before registering, since its
        /// editor view models are built from the values passed to Initialize.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var imageElementSettingsEditorDefinition =
                _imageSettingEditor.CreateInstance();

            // The description is passed as an empty string.
            imageElementSettingsEditorDefinition.Initialize(Lang.ImageEditor_DisplayName(), string.Empty, _openFileDialog);

            editorDefinitionRegistrator.RegisterSettingsEditor(imageElementSettingsEditorDefinition);
        }
    }
}
