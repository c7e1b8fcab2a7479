/*
 * View model for the auto-sequence panel. It owns a PlayButtonVm set up as a sequence button, a
 * stop command and an options-dialog command, and keeps header text, visibility and button lock
 * flags current from messenger events. Sequence state events lock the options and set whether stop
 * is enabled. Probe changes recompute visibility, and settings updates rebuild the header that
 * names the tests in the auto sequence. The four settings objects are loaded from the repository
 * on first access and kept afterwards.
 */
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.SequenceDialog;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Text;
using System.Windows.Input;

namespace IxbeVel.Immittance.Presentation
{
    [RegisterType(typeof(ISequencePlayPanelVm))]
    public sealed class SequencePlayPanelVm : ViewModelBase, ISequencePlayPanelVm, ISingletonInScopeDependency
    {
        readonly IExternalPort _externalPort;
        readonly IGUIMessenger _messenger;
        private IGeneralMeasurementSettings _generalMeasurementSettings;
        private ITympMeasurementSettings _tympMeasurementSettings;
        private IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;
        private IReflexDecayMeasurementSettings _reflexDecayMeasurementSettings;
        private readonly IDeviceDetails _deviceDetails;
        private readonly ISettingsRepository _measurementSettingsRepository;
        private readonly IDialogService _dialogService;

        public SequencePlayPanelVm(
            IExternalPort externalPort, 
            IGUIMessenger messenger,
            ISettingsRepository measurementSettingsRepository,
            IDeviceDetailsProvider deviceDetailsProvider,
            IDialogService dialogService,
            ILogger logger,
            IOnlineValues onlineValues)
        {
            _externalPort = externalPort;
            _messenger = messenger;
            _dialogService = dialogService;
            _measurementSettingsRepository = measurementSettingsRepository;
            StopSequenceMeasurementCommand = new DelegateCommand(StopSequenceMeasurementCommandExecute);
            _deviceDetails = deviceDetailsProvider.DeviceDetails;

            // These handlers update only panel-level properties. The embedded play button
            // registers its own handlers on the same messenger and reacts to the same sequence
            // events on its own.
            _messenger.Register<SequenceStateChangedEvent>(this, HandleEvent);
            _messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);

            // AutoSequencePlay becomes the embedded button's starting state and the state it
            // returns to on every reset.
            var playButtonVmInfo = new PlayButtonVmConstructorInfo(PlayButtonStateEnum.AutoSequencePlay, true);

            PlayButtonVm = new PlayButtonVm(_messenger, dialogService, playButtonVmInfo, logger, onlineValues, 
                measurementSettingsRepository, "Sequence");
            
            OpenSequenceOptionsEditorCommand = new DelegateCommand(OpenSequenceOptionsEditorCommandExecute);
            // UpdateIsPanelVisible needs _deviceDetails, assigned above. UpdateHeaderString loads
            // the general settings on first use through the lazy property.
            UpdateIsPanelVisible();
            UpdateHeaderString();
            // Options start unlocked and stop disabled until a sequence state event changes them.
            IsOptionsButtonLocked = false;
            IsStopButtonEnabled = false;
        }

        public PlayButtonVm PlayButtonVm { get; set; }

        /// <summary>
        /// An auto sequence locks options and enables stop. A threshold search locks options but
        /// keeps stop disabled. Every idle state unlocks options and disables stop. Any other state
        /// is ignored.
        /// </summary>
        private void HandleEvent(SequenceStateChangedEvent ev)
        {
            switch (ev.SequenceState)
            {
                case SequenceStateEnum.AutoSequenceRunning:
                    IsOptionsButtonLocked = IsStopButtonEnabled = true;
                    break;
                case SequenceStateEnum.ThresholdSearchRunning:
                    IsOptionsButtonLocked = true;
                    IsStopButtonEnabled = false;
                    break;
                case SequenceStateEnum.AutoSequenceIdle:
                case SequenceStateEnum.ThresholdSearchIdle:
                case SequenceStateEnum.IdleByDefaultState:
                    IsOptionsButtonLocked = IsStopButtonEnabled = false;
                    break;
            }
        }

        public ICommand OpenSequenceOptionsEditorCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue<ICommand>(value); }
        }

        /// <summary>
        /// Builds a fresh dialog and view model on each open, passing the lazily loaded settings.
        /// Settings are applied only when DialogResult is true after ShowDialog returns, so
        /// cancelling or closing the dialog leaves them unchanged.
        /// </summary>
        private void OpenSequenceOptionsEditorCommandExecute()
        {
            OptionsDialog optionsDialog = new OptionsDialog();
            OptionsDialogVM optionsDialogVM = new OptionsDialogVM(
                _messenger, 
                GeneralMeasurementSettings,
                ReflexThresholdMeasurementSettings,
                ReflexDecayMeasurementSettings);

            // True only while ShowDialog is in progress.
            IsSequenceOptionsDialogOpen = true;

            _dialogService.ShowDialog(optionsDialog, optionsDialogVM);

            bool? dialogResult = optionsDialog.DialogResult;
            if (dialogResult == true)
            {
                optionsDialogVM.UpdateSettings();
            }

            IsSequenceOptionsDialogOpen = false;
        }

        public bool IsSequenceOptionsDialogOpen
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool DisableEverythingExceptStop
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        private void HandleEvent(ActiveProbeChangedEvent ev)
        {
            UpdateIsPanelVisible();
        }

        /// <summary>
        /// The header is rebuilt only when the update reports a new auto sequence. Other settings
        /// changes leave it as it is.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            if (ev.HasNewAutoSequence())
            {
                UpdateHeaderString();
            }
        }

        /// <summary>
        /// A null result keeps the previous header, so turning off every test leaves the old text
        /// in place.
        /// </summary>
        private void UpdateHeaderString()
        {
            string newHeaderString = GetHeaderString();
            if (newHeaderString != null)
            {
                HeaderString = newHeaderString;
            }
        }

        /// <summary>
        /// Joins the included test names with " + " in a fixed order: tymp, reflex threshold,
        /// reflex decay. Example: tymp and decay included gives "Tymp + ReflexDecay + ", and
        /// removing the last three characters leaves "Tymp + ReflexDecay", using the resource
        /// strings.
        /// </summary>
        private string GetHeaderString()
        {
            StringBuilder sb = new StringBuilder();
            bool atLeastOne = false;

            if (GeneralMeasurementSettings.IncludeTympInAutoSequence)
            {
                sb.Append(StringResource.Tymp);
                sb.Append(" + ");
                atLeastOne = true;
            }
            if (GeneralMeasurementSettings.IncludeThresholdInAutoSequence)
            {
                sb.Append(StringResource.ReflexThreshold);
                sb.Append(" + ");
                atLeastOne = true;
            }
            if (GeneralMeasurementSettings.IncludeDecayInAutoSequence)
            {
                sb.Append(StringResource.ReflexDecay);
                sb.Append(" + ");
                atLeastOne = true;
            }

            // Returning early also keeps Remove from running on an empty builder, where Length - 3
            // would be negative.
            if (atLeastOne == false)
            {
                return null;
            }

            //Strip off the last " + "
            sb.Remove(sb.Length - 3, 3);

            return sb.ToString();
        }

        public string HeaderString
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool IsOptionsButtonLocked
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public bool IsStopButtonEnabled
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public bool IsPanelVisible
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public DelegateCommand StopSequenceMeasurementCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// Sends the same stop command as the play button's stop. Whether the user can press it is
        /// governed by IsStopButtonEnabled.
        /// </summary>
        private void StopSequenceMeasurementCommandExecute()
        {
            StopMeasurementCommand stopCommand = new StopMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId);
            _messenger.Send(stopCommand);
        }

        /// <summary>
        /// Loaded on first access and cached. Later reads return the same object without going back
        /// to the repository.
        /// </summary>
        public IGeneralMeasurementSettings GeneralMeasurementSettings
        {
            get
            {
                if (_generalMeasurementSettings == null)
                {
                    _generalMeasurementSettings = (IGeneralMeasurementSettings)_measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
                }
                return _generalMeasurementSettings;
            }
        }

        /// <summary>
        /// Cached the same way as GeneralMeasurementSettings, on first access only.
        /// </summary>
        public ITympMeasurementSettings TympMeasurementSettings
        {
            get
            {
                if (_tympMeasurementSettings == null)
                {
                    _tympMeasurementSettings = (ITympMeasurementSettings)_measurementSettingsRepository.GetSettings(TympMeasurementSettingsModelId.UniqueId);
                }
                return _tympMeasurementSettings;
            }
        }

        public IReflexThresholdMeasurementSettings ReflexThresholdMeasurementSettings
        {
            get
            {
                if (_reflexThresholdMeasurementSettings == null)
                {
                    _reflexThresholdMeasurementSettings = (IReflexThresholdMeasurementSettings)_measurementSettingsRepository.GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId);
                }
                return _reflexThresholdMeasurementSettings;
            }
        }

        public IReflexDecayMeasurementSettings ReflexDecayMeasurementSettings
        {
            get
            {
                if (_reflexDecayMeasurementSettings == null)
                {
                    _reflexDecayMeasurementSettings = (IReflexDecayMeasurementSettings)_measurementSettingsRepository.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);
                }
                return _reflexDecayMeasurementSettings;
            }
        }

        /// <summary>
        /// The panel is visible for any probe other than ClosedEar, or whenever
        /// DevelopmentTweaks.ZodiacDevelopmentTweaks is true. The non-short-circuit | reads
        /// ActiveProbe in both cases.
        /// </summary>
        private void UpdateIsPanelVisible()
        {
            IsPanelVisible = DevelopmentTweaks.ZodiacDevelopmentTweaks | 
                _deviceDetails.ActiveProbe != ProbeType.ClosedEar;
        }

    }
}
