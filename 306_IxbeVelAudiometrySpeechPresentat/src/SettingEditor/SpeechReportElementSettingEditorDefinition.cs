using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    /// <summary>
    /// The editor of a speech table's rows, as the report builder's setting editor definitions are: Initialize
    /// keeps what to edit, each GetSettingEditor gives a new editor row that opens the rows dialog.
    /// </summary>
    [RegisterType(typeof(ISpeechReportElementSettingEditorDefinition))]
    public class SpeechReportElementSettingEditorDefinition : ISpeechReportElementSettingEditorDefinition
    {
        private readonly IDialogService _dialogService;
        private string _settingKeyToEdit;
        private string _displayName;
        private string _description;
        private ISpeechTableRowsConfiguration _defaultRowConfig;

        public SpeechReportElementSettingEditorDefinition(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public void Initialize(string settingKeyToEdit, string displayName, string description, ISpeechTableRowsConfiguration defaultRowConfig)
        {
            _settingKeyToEdit = settingKeyToEdit;
            _displayName = displayName;
            _description = description;
            _defaultRowConfig = defaultRowConfig;
        }

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new SpeechTableSettingsEditor(_settingKeyToEdit, _displayName, _description, _defaultRowConfig, _dialogService);
        }
    }
}
