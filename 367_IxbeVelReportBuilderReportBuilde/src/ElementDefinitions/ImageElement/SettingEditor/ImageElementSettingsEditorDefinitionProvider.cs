/*
 * Editor definition for image settings. RegisterSettingsEditors in ImageElementDefinitionProvider
 * first passes the display name, description and open-file dialog to Initialize. Each
 * GetSettingEditor call then builds a new ImageSettingEditorVM from those values and the injected
 * messenger.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.SettingEditor
{
    [RegisterType(typeof(IImageElementSettingsEditorDefinitionProvider))]
    public class ImageElementSettingsEditorDefinitionProvider : IImageElementSettingsEditorDefinitionProvider
    {
        private string _displayName;
        private string _description;
        private IOpenFileDialogEx _openFileDialogEx;
        private readonly IGUIMessenger _messenger;

        public ImageElementSettingsEditorDefinitionProvider(IGUIMessenger messenger)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// Must run before GetSettingEditor; otherwise the editor is built with null texts and no
        /// dialog.
        /// </summary>
        public void Initialize(string displayName, string description, IOpenFileDialogEx openFileDialogEx)
        {
            _displayName = displayName;
            _description = description;
            _openFileDialogEx = openFileDialogEx;
        }

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new ImageSettingEditorVM(_displayName, _description, _openFileDialogEx, _messenger);
        }
    }
}
