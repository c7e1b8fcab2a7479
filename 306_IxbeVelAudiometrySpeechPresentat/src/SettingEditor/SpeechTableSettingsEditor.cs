/*
 * Settings editor entry for the speech table configuration. It keeps the settings object given to
 * Initialize, and OpenDialogCommand shows a dialog view model that edits the value stored under
 * the key passed to the constructor. The dialog view model reports changes through
 * UpdateModifiedFlag, which sets IsAltered and raises PropertyUpdatedEventHandler. ApplyChanges
 * forwards to the dialog view model, so nothing is written if the dialog was never opened.
 */
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using NorsaVel.WpfMvvm;
using System;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    public class SpeechTableSettingsEditor : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        private IReportElementSettings _settings;
        private readonly ISpeechTableRowsConfiguration _defaultConfiguration;
        private readonly IDialogService _dialogService;

        private readonly string _settingKeyToEdit;

        public System.Windows.Input.ICommand OpenDialogCommand { get; private set; }
        private SpeechReportElementSettingEditorViewModel _speechTableSettingsEditorViewModel;

        public SpeechTableSettingsEditor(string keyToEdit, string displayName, string description, ISpeechTableRowsConfiguration defaultValue, IDialogService dialogService)
        {
            _settingKeyToEdit = keyToEdit;
            _dialogService = dialogService;
            _defaultConfiguration = defaultValue;

            // Never changed afterwards, so this editor always reports itself valid.
            IsValid = true;
            DisplayName = displayName;
            Description = description;

            OpenDialogCommand = new DelegateCommand(ExecuteOpenDialog);
        }
        private void ExecuteOpenDialog()
        {
            // Created on the first open and reused afterwards, so the same instance serves every
            // later opening.
            if (_speechTableSettingsEditorViewModel == null)
            {
                _speechTableSettingsEditorViewModel = new SpeechReportElementSettingEditorViewModel(_defaultConfiguration, _dialogService);
            }

            // Runs on every open with the current settings; Initialize must be called first,
            // otherwise a null settings object is passed.
            _speechTableSettingsEditorViewModel.Initialize(_settings, _settingKeyToEdit, UpdateModifiedFlag);
            _dialogService.ShowDialog(_speechTableSettingsEditorViewModel);
        }

        private void UpdateModifiedFlag(bool value)
        {
            IsAltered = value;
            RaisePropertyUpdatedEvent();
        }

        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;
        }

        public void ApplyChanges()
        {
            // The IsAltered flag tells the dialog view model whether any change needs to be
            // written into the settings.
            _speechTableSettingsEditorViewModel?.ApplyChanges(IsAltered, _settings, _settingKeyToEdit);
        }

        public string DisplayName
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string Description
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public bool IsAltered
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool IsValid
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public event EventHandler PropertyUpdatedEventHandler;

        private void RaisePropertyUpdatedEvent()
        {
            PropertyUpdatedEventHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
