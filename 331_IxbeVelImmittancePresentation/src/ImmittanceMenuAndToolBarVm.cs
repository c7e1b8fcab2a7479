/*
 * View model behind the immittance menu and toolbar: it exposes commands that send messages
 * through the GUI messenger or open dialogs, plus bindable flags that mirror view settings and
 * device state. The constructor reads three settings objects from the settings repository, seeds
 * the displayed view-option values from them and subscribes to update events, so later changes
 * arrive through the HandleEvent overloads. The four toggle commands never write the displayed
 * properties; they send a set-options command holding the new value computed from the settings
 * object, and the bound property changes only when the matching updated event arrives.
 * Controllable and Connected feed two derived flags, which are recomputed together on each device
 * event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Presentation
{
    [RegisterType(typeof(IImmittanceMenuAndToolBarVm))]
    public class ImmittanceMenuAndToolBarVm : ViewModelBase, IImmittanceMenuAndToolBarVm, ISingletonInScopeDependency
    {
        private readonly IExternalPort _externalPort;
        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// Tymp screening settings object from the repository. The toggle commands read the current
        /// value from here rather than from the bound properties.
        /// </summary>
        private readonly ITympScreeningViewOptions _tympScreeningVo;
        private readonly IGeneralMeasurementSettings _generalMs;
        private readonly IDeviceDetailsProvider _deviceDetailsProvider;
        private readonly IImmittanceDeviceManager _immittanceDeviceManager;
        private readonly ITympController _tympController;
        private readonly IReflexController _reflexController;
        private readonly IETFPController _etfpController;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Manual tymp counterpart of the screening settings object, read by the manual tymp toggle
        /// commands.
        /// </summary>
        private readonly IManualTympViewOptions _manualTympVo;

        public ImmittanceMenuAndToolBarVm(IExternalPort externalPort, IGUIMessenger messenger,
            ISettingsRepository settingsRepo, IDeviceDetailsProvider deviceDetailsProvider,
            IImmittanceDeviceManager immittanceDeviceManager,
            ITympController tympController, IReflexController reflexController,
            IETFPController etfpController, IDialogService dialogservice)
        {
            _externalPort = externalPort;
            _messenger = messenger;
            _deviceDetailsProvider = deviceDetailsProvider;
            _immittanceDeviceManager = immittanceDeviceManager;
            _tympController = tympController;
            _reflexController = reflexController;
            _etfpController = etfpController;
            _dialogService = dialogservice;

            // Each registration routes its event type to the HandleEvent overload whose parameter
            // has that type, chosen by overload resolution on the generic argument.
            _messenger.Register<TympScreeningViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ManualTympViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ControllableChangedEvent>(this, HandleEvent);
            _messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);

            // Commands are built before the settings are read, so they are already set as soon as
            // the properties below start to change.
            ToggleAutoScaleCommand = new DelegateCommand(ToggleAutoScaleCommandExecute);
            ToggleBinauralViewCommand = new DelegateCommand(ToggleBinauralViewCommandExecute);
            ToggleManualTympBinauralViewCommand = new DelegateCommand(ToggleManualTympBinauralViewCommandExecute);
            ToggleTympCurvePresentationCommand = new DelegateCommand(ToggleTympCurvePresentationCommandExecute);
            ToggleManualTympCurvePresentationCommand = new DelegateCommand(ToggleManualTympCurvePresentationCommandExecute);
            MakeNewBlankImmittanceCommand = new DelegateCommand(MakeNewBlankImmittanceCommandExecute);
            AdmittanceCalibrationCommand = new DelegateCommand(AdmittanceCalibrationCommandExecute);
            ShowAboutDeviceCommand = new DelegateCommand(ShowAboutDeviceCommandExecute);
            ShowYearlyCalibration = new DelegateCommand(ShowYearlyCalibrationExecute);
            OpenProbeCheckCommand = new DelegateCommand(OpenProbeCheckCommandExecute);
            RetrieveDataCommand = new DelegateCommand(RetrieveDataCommandExecute);
            ScreendumpCommand = new DelegateCommand(ScreendumpCommandExecute);
            ExportConfigCommand = new DelegateCommand(ExportConfigCommandExecute);
            ImportConfigCommand = new DelegateCommand(ImportConfigCommandExecute);

            // The repository is looked up by model id and returns a general settings object, so
            // each cast throws InvalidCastException if the id maps to a different settings type.
            _tympScreeningVo = (ITympScreeningViewOptions) settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            _manualTympVo = (IManualTympViewOptions) settingsRepo.GetSettings(ManualTympViewOptionsModelId.UniqueId);
            _generalMs = (IGeneralMeasurementSettings) settingsRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            // UseAutoScale is nullable in the settings; when it is null, the constant default is
            // shown until an event supplies a value.
            UseAutoScale = _tympScreeningVo.UseAutoScale ?? DefaultValueConstants.UseAutoScale;
            TympCurvePresentation = _tympScreeningVo.TympCurvePresentation;
            ManualTympCurvePresentation = _manualTympVo.TympCurvePresentation;
            UseBinauralView = _tympScreeningVo.UseBinauralView;
            ManualTympUseBinauralView = _manualTympVo.UseBinauralView;

            // Read once here. After this, ControllableChangedEvent and
            // DeviceConnectionStateChangedEvent keep these values current.
            Controllable = _deviceDetailsProvider.DeviceDetails.Controllable;
            Connected = _deviceDetailsProvider.DeviceDetails.Connected;

            // Example: Controllable false and Connected true give ConnectedAndStandalone true and
            // ConnectedAndControllable false. When Connected is false, both are false.
            ConnectedAndControllable = Controllable && Connected;
            ConnectedAndStandalone = !Controllable && Connected;

            UpdateEnableYearlyCalibration();
        }

        public ICommand AdmittanceCalibrationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void AdmittanceCalibrationCommandExecute()
        {
            _messenger.Send(new ShowAdmittanceCalibrationCommand());
        }

        public ICommand ShowAboutDeviceCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void ShowAboutDeviceCommandExecute()
        {
            // The using block disposes the about-device view model once ShowDialog returns.
            using (var vm = new AboutDeviceVM(_messenger, _deviceDetailsProvider))
            {
                var window = new AboutDevice();
                _dialogService.ShowDialog(window, vm, false);
            }
        }

        public ICommand ScreendumpCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void ScreendumpCommandExecute()
        {
            _messenger.Send(new StandaloneScreendumpCommand());
        }

        public ICommand ExportConfigCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void ExportConfigCommandExecute()
        {
            // ShowDialog returns a nullable bool, so comparing with true treats both cancel
            // (false) and null as no choice, and no export command is sent.
            var dialog = _dialogService.GetSaveFileDialog();
            dialog.DefaultExt = ".zsaconf";
            dialog.Filter = StringResource.StandaloneConfigFileFilter;
            dialog.Title = StringResource.StandaloneConfigSaveFileDialog;
            var result = dialog.ShowDialog();
            if (result == true)
            {
                // Only the chosen path travels in the message; the export itself is done by
                // whoever handles StandaloneConfigExportCommand.
                _messenger.Send(new StandaloneConfigExportCommand(dialog.FileName));
            }
        }

        public ICommand ImportConfigCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void ImportConfigCommandExecute()
        {
            // Same dialog setup and result check as export, but with an open-file dialog and a
            // different title; a confirmed choice sends the path as an import command.
            var dialog = _dialogService.GetOpenFileDialog();
            dialog.DefaultExt = ".zsaconf";
            dialog.Filter = StringResource.StandaloneConfigFileFilter;
            dialog.Title = StringResource.StandaloneConfigUploadFileDialog;
            var result = dialog.ShowDialog();
            if (result == true)
            {
                _messenger.Send(new StandaloneConfigImportCommand(dialog.FileName));
            }
        }

        public ICommand ShowYearlyCalibration
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void ShowYearlyCalibrationExecute()
        {
            _messenger.Send(new ShowAnnualCalibrationCommand());
        }

        public ICommand MakeNewBlankImmittanceCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        [ExcludeFromCodeCoverage]
        private void MakeNewBlankImmittanceCommandExecute()
        {
            // One timestamp is taken so the tymp, reflex and ETFP models all get the same creation
            // time.
            var currentTime = DateTime.Now;
            var tympCreated = _tympController.CreateNewActiveModel(currentTime);
            // Reflex and ETFP models are created only when tymp creation reports success. A false
            // result leaves those two controllers untouched.
            if (tympCreated)
            {
                _reflexController.CreateNewActiveModel(currentTime);
                _etfpController.CreateNewActiveModel(currentTime);
            }
        }

        /// <summary>
        /// Public setter, unlike the device flags below, whose setters are internal; nothing in
        /// this class assigns this value.
        /// </summary>
        public bool UseTymp
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowTympAutoScale
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowTympBinauralView
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public ICommand OpenProbeCheckCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void OpenProbeCheckCommandExecute()
        {
            _messenger.Send(new ShowProbeCheckCommand());
        }

        public ICommand RetrieveDataCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void RetrieveDataCommandExecute()
        {
            _messenger.Send(new RetrieveDataCommand());
        }

        /// <summary>
        /// Internal setters: within this class they are assigned only by the constructor and the
        /// device event handlers.
        /// </summary>
        public bool Controllable
        {
            get { return GetValue<bool>(); }
            internal set { SetValue(value); }
        }

        public bool Connected
        {
            get { return GetValue<bool>(); }
            internal set { SetValue(value); }
        }

        /// <summary>
        /// Derived flag; it must be recomputed whenever Controllable or Connected changes, which
        /// both handlers do.
        /// </summary>
        public bool ConnectedAndControllable
        {
            get { return GetValue<bool>(); }
            internal set { SetValue(value); }
        }

        public bool ConnectedAndStandalone
        {
            get { return GetValue<bool>(); }
            internal set { SetValue(value); }
        }

        public bool EnableYearlyCalibration
        {
            get { return GetValue<bool>(); }
            internal set { SetValue(value); }
        }

        /// <summary>
        /// Reads the subtype from the provider at each call rather than from an event, so each
        /// device event recomputes it from the current details.
        /// </summary>
        private void UpdateEnableYearlyCalibration()
        {
            switch (_deviceDetailsProvider.DeviceDetails.DeviceSubType)
            {
                // Type2 and Type1DPOAE disable yearly calibration; every other subtype, including
                // any not named here, goes to the default branch and enables it.
                case DeviceSubType.Type2:
                case DeviceSubType.Type1DPOAE:
                    EnableYearlyCalibration = false;
                    break;
                default:
                    EnableYearlyCalibration = true;
                    break;
            }
        }

        /// <summary>
        /// Controllable is assigned first so the derived flags combine the new value with the last
        /// known Connected.
        /// </summary>
        private void HandleEvent(ControllableChangedEvent ev)
        {
            Controllable = ev.Controllable;
            ConnectedAndControllable = Controllable && Connected;
            ConnectedAndStandalone = !Controllable && Connected;
            UpdateEnableYearlyCalibration();
        }

        /// <summary>
        /// Mirror of the controllable handler: Connected is updated first, then both derived flags
        /// and the yearly-calibration flag are recomputed from it.
        /// </summary>
        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            Connected = ev.Connected;
            ConnectedAndControllable = Controllable && Connected;
            ConnectedAndStandalone = !Controllable && Connected;
            UpdateEnableYearlyCalibration();
        }

        /// <summary>
        /// Each getter result is checked for null, and null leaves the current value in place, so
        /// an event carrying only some options changes only those. The cast unwraps the non-null
        /// value.
        /// </summary>
        private void HandleEvent(TympScreeningViewOptionsUpdatedEvent ev)
        {
            var useAutoScale = ev.GetUseAutoScale();
            if (useAutoScale != null)
            {
                UseAutoScale = (bool) useAutoScale;
            }

            var tympCurvePresentation = ev.GetTympCurvePresentation();
            if (tympCurvePresentation != null)
            {
                TympCurvePresentation = (TympCurvePresentation) tympCurvePresentation;
            }

            var useBinauralView = ev.GetUseBinauralView();
            if (useBinauralView != null)
            {
                UseBinauralView = (bool) useBinauralView;
            }
        }

        /// <summary>
        /// Same partial-update rule as the screening handler, applied to the manual tymp binaural
        /// and curve properties.
        /// </summary>
        private void HandleEvent(ManualTympViewOptionsUpdatedEvent ev)
        {
            var useBinauralView = ev.GetUseBinauralView();
            if (useBinauralView != null)
            {
                ManualTympUseBinauralView = (bool)useBinauralView;
            }

            var tympCurvePresentation = ev.GetTympCurvePresentation();
            if (tympCurvePresentation != null)
            {
                ManualTympCurvePresentation = (TympCurvePresentation)tympCurvePresentation;
            }
        }

        public bool UseBinauralView
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool ManualTympUseBinauralView
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public ICommand ToggleBinauralViewCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// The new value is the inverse of the settings object's value, not of UseBinauralView.
        /// Example: settings true sends false, and UseBinauralView becomes false only when the
        /// updated event comes back.
        /// </summary>
        private void ToggleBinauralViewCommandExecute()
        {
            var keyValues = new System.Collections.Generic.Dictionary<TympScreeningViewOptionId, object>();
            var newBinauralValue = !_tympScreeningVo.UseBinauralView;
            keyValues.Add(TympScreeningViewOptionId.UseBinauralView, newBinauralValue);
            // Each send gets a new TransactionId; the dictionary holds only the one option being
            // changed.
            var cmd = new SetTympScreeningViewOptionsCommand(new TransactionId(), keyValues);
            _messenger.Send(cmd);
        }

        public ICommand ToggleManualTympBinauralViewCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Same flow as the screening binaural toggle, but it reads and writes the manual tymp
        /// settings and option ids.
        /// </summary>
        private void ToggleManualTympBinauralViewCommandExecute()
        {
            var keyValues = new System.Collections.Generic.Dictionary<ManualTympViewOptionId, object>();
            var newBinauralValue = !_manualTympVo.UseBinauralView;
            keyValues.Add(ManualTympViewOptionId.UseBinauralView, newBinauralValue);
            var cmd = new SetManualTympViewOptionsCommand(new TransactionId(), keyValues);
            _messenger.Send(cmd);
        }

        public ICommand ToggleManualTympCurvePresentationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void ToggleManualTympCurvePresentationCommandExecute()
        {
            var keyValues = new System.Collections.Generic.Dictionary<ManualTympViewOptionId, object>();
            // The next presentation comes from the Toggle extension applied to the value stored in
            // settings, not to the bound ManualTympCurvePresentation.
            var newCurveType = _manualTympVo.TympCurvePresentation.Toggle();
            keyValues.Add(ManualTympViewOptionId.TympCurvePresentation, newCurveType);
            var cmd = new SetManualTympViewOptionsCommand(new TransactionId(), keyValues);
            _messenger.Send(cmd);
        }

        public TympCurvePresentation ManualTympCurvePresentation
        {
            get { return GetValue<TympCurvePresentation>(); }
            private set { SetValue(value); }
        }

        public bool UseAutoScale
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public ICommand ToggleAutoScaleCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void ToggleAutoScaleCommandExecute()
        {
            var keyValues = new System.Collections.Generic.Dictionary<TympScreeningViewOptionId, object>();
            // Comparing with true maps the nullable setting as follows: null or false sends true,
            // and true sends false, so an unset value is switched on by the first press.
            keyValues.Add(TympScreeningViewOptionId.UseAutoScale, _tympScreeningVo.UseAutoScale != true);
            var cmd = new SetTympScreeningViewOptionsCommand(new TransactionId(), keyValues);
            _messenger.Send(cmd);
        }

        public ICommand ToggleTympCurvePresentationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void ToggleTympCurvePresentationCommandExecute()
        {
            var keyValues = new System.Collections.Generic.Dictionary<TympScreeningViewOptionId, object>();
            // Same flow as the manual curve toggle, applied to the screening settings object and
            // its option id.
            var newCurveType = _tympScreeningVo.TympCurvePresentation.Toggle();
            keyValues.Add(TympScreeningViewOptionId.TympCurvePresentation, newCurveType);
            var cmd = new SetTympScreeningViewOptionsCommand(new TransactionId(), keyValues);
            _messenger.Send(cmd);
        }

        /// <summary>
        /// Set only by the constructor and the screening update handler; the toggle command changes
        /// it only through the event round trip.
        /// </summary>
        public TympCurvePresentation TympCurvePresentation
        {
            get { return GetValue<TympCurvePresentation>(); }
            private set { SetValue(value); }
        }
    }
}
