/*
 * Edits the RTF file path setting of the text element. FilePath marks the editor altered and
 * raises PropertyUpdatedEventHandler only when the setter's SetValue reports a change. The browse
 * command takes its path from a save-file dialog. Initialize must run before ApplyChanges, which
 * copies FilePath back into the same settings object under RtfTextFilePathSettingKey.
 */
using System;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.SettingEditor
{
    [RegisterResource("ElementDefinitions/RtfTextElement/SettingEditor/Resources.xaml")]
    public class RtfSettingEditorVM : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        private readonly string _displayName;
        private readonly string _description;
        private readonly ISaveFileDialog _saveFileDialog;
        private IReportElementSettings _settings;

        public event EventHandler PropertyUpdatedEventHandler;

        public ICommand OpenDialogCommand { get; private set; }


        #region [IReportElementSettingsEditorViewModel Members]

        public string Description { get { return _description; } }
        public string DisplayName { get { return _displayName; } }
        public bool IsAltered { get; private set; }
        /// <summary>
        /// No path is rejected; the editor always reports valid.
        /// </summary>
        public bool IsValid { get { return true; } }

        public string FilePath
        {
            get { return GetValue<string>(); }
            set
            {
                if(SetValue(value))
                {
                    IsAltered = true;
                    RaisePropertyUpdatedEvent();
                }
            }
        }

        #endregion [IReportElementSettingsEditorViewModel Members]

        public RtfSettingEditorVM(string displayName, string description, ISaveFileDialog saveFileDialog)     
        {
            _displayName = displayName;
            _description = description;
            _saveFileDialog = saveFileDialog;
            OpenDialogCommand = new DelegateCommand(ExecuteOpenDialog);
        }

        #region [Public Methods]

        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;
            // The value goes through the FilePath setter, so IsAltered and the event depend on
            // whether SetValue reports this first value as a change.
            FilePath = settings.GetStringSetting(RtfTextElementViewModel.RtfTextFilePathSettingKey);
        }

        
        public void ApplyChanges()
        {
            _settings.SetStringSetting(RtfTextElementViewModel.RtfTextFilePathSettingKey, FilePath);
        }
        #endregion [Public Methods]





        #region [Private Methods]

        /// <summary>
        /// A cancelled or dismissed dialog changes nothing. Otherwise IsAltered is set and the
        /// event is raised even when the same path is chosen again, a case in which the setter
        /// itself does neither.
        /// </summary>
        private void ExecuteOpenDialog()
        {
            var result = _saveFileDialog.ShowDialog();
            if(!result.HasValue || result.Value == false)
            {
                return;
            }
            FilePath = _saveFileDialog.FileName;
            IsAltered = true;
            RaisePropertyUpdatedEvent();
        }

        private void RaisePropertyUpdatedEvent()
        {
            PropertyUpdatedEventHandler?.Invoke(this, EventArgs.Empty);
        }


        #endregion [Private Methods]
    }
}
