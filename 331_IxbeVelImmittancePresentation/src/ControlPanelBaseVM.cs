/*
 * Base view model for a measurement control panel. It mirrors device connection, control, probe
 * and licensed capability state into bindable flags, and it locks or unlocks the panel's inputs
 * while a measurement or sequence runs. The constructor registers the messenger handlers, creates
 * the commands, loads the general measurement settings and builds the probe tone selector. Only
 * then does it call InitializeControlPanelState, which depends on all of those being set. Each
 * event handler updates only the flags tied to its event, and subclasses hook in through the
 * virtual feature, probe status and measurement start and stop methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Jalvetro.Framework.DialogService.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Sequence;

namespace IxbeVel.Immittance.Presentation
{
    public class ControlPanelBaseVM : ViewModelBase
    {
        protected IGUIMessenger Messenger { get { return _messenger; } }
        private readonly IGUIMessenger _messenger;

        protected IDeviceDetails DeviceDetails
        {
            get
            {
                return _deviceDetails;
            }
        }

        /// <summary>
        /// Read once from the provider in the constructor; every later status update reads from
        /// this same reference.
        /// </summary>
        private readonly IDeviceDetails _deviceDetails;

        protected IImmittanceDeviceManager ImmittanceDeviceManager
        {
            get
            {
                return _immittanceDeviceManager;
            }
        }
        
        private readonly IImmittanceDeviceManager _immittanceDeviceManager;

        protected IGeneralMeasurementSettings GeneralMeasurementSettings
        {
            get
            {
                return _generalMeasurementSettings;
            }
        }

        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;

        protected ICapabilitiesReadModel Features
        {
            get
            {
                return _features;
            }
        }
        
        private readonly ICapabilitiesReadModel _features;

        private readonly IDialogService _dialogService;
        private readonly ITympController _tympController;
        private readonly IReflexController _reflexController;
        private readonly IETFPController _etfpController;
        private readonly IOnlineValues _onlineValues;

        /// <summary>
        /// True while a sequence is Running or Paused; it keeps OnlineValuesUpdatedEvent from
        /// changing the GUI, so that the sequence states alone drive it.
        /// </summary>
        private bool _isSequenceRunning;
        
        /// <summary>
        /// Last measurement type seen from the online values, starting at None; it lets the handler
        /// react only when the type changes.
        /// </summary>
        private MeasurementType _activeMeasurementType = MeasurementType.None;

        public ControlPanelBaseVM(
            IGUIMessenger messenger,
            IDeviceDetailsProvider deviceDetailsProvider,
            ISequencePlayPanelVm sequencePlayPanelVm,
            IImmittanceDeviceManager immittanceDeviceManager,
            ISettingsRepository measurementSettingsRepository,
            IConfigurationSettingsProvider configurationSettingsProvider,
            ICapabilitiesReadModel featuresReadModel,
            IDialogService dialogService,
            ITympController tympController,
            IReflexController reflexController,
            IETFPController etfpController,
            IOnlineValues onlineValues)
        {
            _messenger = messenger;
            // The provider is dereferenced here without a check, so it and the messenger must be
            // non-null.
            _deviceDetails = deviceDetailsProvider.DeviceDetails;
            _immittanceDeviceManager = immittanceDeviceManager;
            _features = featuresReadModel;
            _dialogService = dialogService;
            SequencePlayPanelVm = sequencePlayPanelVm;
            _tympController = tympController;
            _reflexController = reflexController;
            _etfpController = etfpController;
            _onlineValues = onlineValues;

            _messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
            _messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);
            _messenger.Register<DeviceInformationUpdatedEvent>(this, HandleEvent);
            _messenger.Register<CapabilitiesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ControllableChangedEvent>(this, HandleEvent);
            _messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<SequenceStateChangedEvent>(this, HandleEvent);

            ConnectDeviceCommand = new DelegateCommand(ConnectDeviceCommandExecute);

            TakeControlCommand = new DelegateCommand(TakeControlCommandExecute);

            RetrieveDataCommand = new DelegateCommand(RetrieveDataCommandExecute);

            // The cast throws InvalidCastException if the repository returns a settings object of
            // another type for this id.
            _generalMeasurementSettings =
                (IGeneralMeasurementSettings)
                    measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            ProbeToneSelectionVM = new ProbeToneSelectionVM(messenger, configurationSettingsProvider.ConfigurationSettings, featuresReadModel, _deviceDetails);
            // A tone picked in the selector is not applied locally; OnProbeToneChangeRequested
            // forwards it as a settings command.
            ProbeToneSelectionVM.ProbeToneChangeRequested += OnProbeToneChangeRequested;

            // Must run last: it reads the capabilities, device details, settings and
            // ProbeToneSelectionVM assigned above.
            InitializeControlPanelState();
        }

        public bool MainFeatureEnabled
        {
            get { return GetValue<bool>("MainFeatureEnabled"); }
            internal set { SetValue("MainFeatureEnabled", value); }
        }

        public Cursor Cursor
        {
            get { return GetValue<Cursor>("Cursor"); }
            internal set { SetValue("Cursor", value); }
        }

        public ReadOnlyCollection<Capability> EnabledFeatures
        {
            get { return GetValue<ReadOnlyCollection<Capability>>("EnabledFeatures"); }
            // Assigning the capabilities also recomputes ShowSequencePlayPanel, so that flag
            // follows every capability update.
            internal set
            {
                SetValue("EnabledFeatures", value);
                UpdateShowSequencePlayPanel();
            }
        }

        /// <summary>
        /// Leaves ShowSequencePlayPanel at its previous value when either the capabilities or the
        /// device details are missing. Otherwise the panel shows only when the ImmSequence
        /// capability is enabled and the diagnostic probe is active; any other probe hides it.
        /// </summary>
        private void UpdateShowSequencePlayPanel()
        {
            if (EnabledFeatures == null)
            {
                return;
            }
            if (DeviceDetails == null)
            {
                return;
            }

            ShowSequencePlayPanel = EnabledFeatures.Contains(Capability.ImmSequence) && DeviceDetails.ActiveProbe == ProbeType.Diagnostic;
        }

        public bool ShowSequencePlayPanel
        {
            get { return GetValue<bool>("ShowSequencePlayPanel"); }
            internal set { SetValue("ShowSequencePlayPanel", value); }
        }


        public string MainFeatureNotEnabledText
        {
            get { return GetValue<string>("MainFeatureNotEnabledText"); }
            internal set { SetValue("MainFeatureNotEnabledText", value); }
        }

        public bool Connected
        {
            get { return GetValue<bool>("Connected"); }
            internal set { SetValue("Connected", value); }
        }

        public bool Connecting
        {
            get { return GetValue<bool>("Connecting"); }
            internal set { SetValue("Connecting", value); }
        }

        public bool ValidProbe
        {
            get { return GetValue<bool>("ValidProbe"); }
            internal set { SetValue("ValidProbe", value); }
        }

        public bool Controllable
        {
            get { return GetValue<bool>("Controllable"); }
            internal set { SetValue("Controllable", value); }
        }

        public bool ShowConnectButton
        {
            get { return GetValue<bool>("ShowConnectButton"); }
            internal set { SetValue("ShowConnectButton", value); }
        }

        public ICommand ConnectDeviceCommand
        {
            get { return GetValue<ICommand>("ConnectDeviceCommand"); }
            private set { SetValue("ConnectDeviceCommand", value); }
        }

        public ICommand TakeControlCommand
        {
            get { return GetValue<ICommand>("TakeControlCommand"); }
            private set { SetValue("TakeControlCommand", value); }
        }

        public ICommand RetrieveDataCommand
        {
            get { return GetValue<ICommand>("RetrieveDataCommand"); }
            private set { SetValue("RetrieveDataCommand", value); }
        }

        public ISequencePlayPanelVm SequencePlayPanelVm
        {
            get { return GetValue<ISequencePlayPanelVm>("SequencePlayPanelVm"); }
            private set { SetValue("SequencePlayPanelVm", value); }
        }

        public ProbeToneSelectionVM ProbeToneSelectionVM { get; private set; }

        /// <summary>
        /// Does nothing when the device manager has no current device.
        /// </summary>
        private void ConnectDeviceCommandExecute()
        {
            if (_immittanceDeviceManager.CurrentDevice != null)
            {
                _immittanceDeviceManager.CurrentDevice.Connect();
            }
        }

        [ExcludeFromCodeCoverage]
        private void TakeControlCommandExecute()
        {
            // Only sends the command; nothing here changes Controllable, which follows
            // ControllableChangedEvent.
            _messenger.Send(new TakeControlCommand());
        }

        [ExcludeFromCodeCoverage]
        private void RetrieveDataCommandExecute()
        {
            _messenger.Send(new RetrieveDataCommand());
        }
        
        [ExcludeFromCodeCoverage]
        private void HandleEvent(CapabilitiesUpdatedEvent ev)
        {
            // Reads the capabilities again from the read model rather than from the event, then
            // lets subclasses react.
            EnabledFeatures = _features.EnabledCapabilities;
            FeaturesAreUpdated();
        }

        private void HandleEvent(ControllableChangedEvent ev)
        {
            Controllable = ev.Controllable;
        }

        /// <summary>
        /// Base rule: the main feature counts as enabled. The method runs at startup and after each
        /// capability update, and it can be overridden to apply a stricter check.
        /// </summary>
        protected virtual void FeaturesAreUpdated()
        {
            MainFeatureEnabled = true;
        }

        private void HandleEvent(ActiveProbeChangedEvent ev)
        {
            // A probe change affects two flags: ValidProbe and the sequence panel visibility.
            UpdateActiveProbeStatus();
            UpdateShowSequencePlayPanel();
        }

        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            Connecting = ev.Connecting;
            Connected = ev.Connected;
            // Controllable is not touched here; it only changes on ControllableChangedEvent.
            UpdateActiveProbeStatus();
        }

        private void HandleEvent(DeviceInformationUpdatedEvent ev)
        {
            UpdateDeviceDetails();
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so an Otofeat device is always valid, connected or
        /// not, while any other device needs the diagnostic probe active and a connection. For
        /// example a connected non-Otofeat device with the diagnostic probe gives true, and the
        /// same device disconnected gives false.
        /// </summary>
        protected virtual void UpdateActiveProbeStatus()
        {
            if ((_deviceDetails.DeviceType == DeviceType.Otofeat) ||
                _deviceDetails.ActiveProbe == ProbeType.Diagnostic
                && _deviceDetails.Connected)
            {
                ValidProbe = true;
            }
            else
            {
                ValidProbe = false;
            }
        }

        private void UpdateDeviceDetails()
        {
            // Only Otofeat devices show the connect button; the not-enabled message embeds the
            // current device name.
            ShowConnectButton = _deviceDetails.DeviceType == DeviceType.Otofeat;
            MainFeatureNotEnabledText = string.Format(StringResource.FeatureIsNotEnabledForDevice,
                _deviceDetails.DeviceName);
        }

        private void OnProbeToneChangeRequested(object sender, ProbeToneChangeRequestedEventArgs e)
        {
            // Each request gets a new transaction id and a one-entry settings map holding only the
            // probe tone frequency.
            var transactionId = new TransactionId();
            var settings = new Dictionary<GeneralMeasurementSettingId, object>();
            settings.Add(GeneralMeasurementSettingId.ProbeToneFrequency, e.ProbeTone);
            var cmd = new SetGeneralMeasurementSettingsCommand(transactionId, settings);
            _messenger.Send(cmd);
        }

        /// <summary>
        /// Acts only when the active measurement type changes. None and RecallData count as stopped
        /// and every other type as a running measurement: None to any measurement type locks the
        /// inputs, and that type to RecallData unlocks them. While a sequence runs the GUI is left
        /// alone, but the new type is still recorded so the next comparison starts from it.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            if (_onlineValues.ActiveMeasurementType != _activeMeasurementType)
            {
                // if sequence is running gui is not to controlled here but only in its state machine
                if (!_isSequenceRunning)
                {
                    if (_onlineValues.ActiveMeasurementType != MeasurementType.None &&
                        _onlineValues.ActiveMeasurementType != MeasurementType.RecallData)
                    {
                        UpdateGuiOnMeasurementStart();
                    }
                    else
                    {
                        UpdateGuiOnMeasurementStop();
                    }
                }
                _activeMeasurementType = _onlineValues.ActiveMeasurementType;
            }
        }

        private void HandleEvent(SequenceStateChangedEvent ev)
        {
            // Paused counts as running, so the inputs stay locked until the sequence ends; states
            // not listed leave both the flag and the GUI unchanged.
            var seqState = ev.SequenceState;
            switch (seqState)
            {
                case SequenceStateEnum.Paused:
                case SequenceStateEnum.Running:
                    _isSequenceRunning = true;
                    UpdateGuiOnMeasurementStart();
                    break;
                case SequenceStateEnum.Aborted:
                case SequenceStateEnum.Error:
                case SequenceStateEnum.Finished:
                    _isSequenceRunning = false;
                    UpdateGuiOnMeasurementStop();
                    break;
            }
        }

        /// <summary>
        /// Locks the probe tone selector and leaves only Stop usable on the sequence panel;
        /// overrides can lock more.
        /// </summary>
        protected virtual void UpdateGuiOnMeasurementStart()
        {
            SequencePlayPanelVm.DisableEverythingExceptStop = true;
            ProbeToneSelectionVM.IsEnabled = false;
        }

        /// <summary>
        /// Reverses the lock applied at measurement start.
        /// </summary>
        protected virtual void UpdateGuiOnMeasurementStop()
        {
            SequencePlayPanelVm.DisableEverythingExceptStop = false;
            ProbeToneSelectionVM.IsEnabled = true;
        }

        private void InitializeControlPanelState()
        {
            // Set first so ShowSequencePlayPanel gets computed, which works because _deviceDetails
            // was already assigned in the constructor.
            EnabledFeatures = _features.EnabledCapabilities;

            // Connecting is not initialised here; it is only set by
            // DeviceConnectionStateChangedEvent.
            Connected = _deviceDetails.Connected;
            Controllable = _deviceDetails.Controllable;

            UpdateActiveProbeStatus();
            UpdateDeviceDetails();
            FeaturesAreUpdated();
            // Seeds the selector with the stored probe tone frequency, so it opens on the current
            // setting.
            ProbeToneSelectionVM.Initialize(_generalMeasurementSettings.ProbeToneFrequency);
        }
    }
}
