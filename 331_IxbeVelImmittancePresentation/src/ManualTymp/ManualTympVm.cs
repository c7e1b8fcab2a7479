/*
 * Drives the manual tympanometry screen by owning the graph and result-table view models and
 * turning pressure changes made on the graph into a settings command carrying a pressure rounded
 * to a multiple of 5. When the matching settings update event comes back, it records that value
 * and forwards it to the device. Probe status, online readings, connection state, curve start and
 * completion, probe tone and unit changes arrive through messenger events. These handlers are
 * registered at the end of the constructor and mapped onto bindable properties. _previousPressure
 * and _previousProbeStatus decide whether a new pressure request is sent, and IsManualTympActive,
 * set by platform events, gates the pressure requests made from event handlers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.Presentation.TympScreening;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Windows;



namespace IxbeVel.Immittance.Presentation.ManualTymp
{
    [ExcludeFromCodeCoverage]
    [RegisterType(typeof (IManualTympVm))]
    [RegisterResource("TMResources.xaml")]
    public sealed class ManualTympVm : ViewModelBase, IManualTympVm, IDependency
    {
        private readonly IOnlineValues _onlineValues;
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;
        private readonly TympCommandRunner _tympCommandRunner;
        private readonly ITympScreeningViewOptions _tympViewOptions;
        private readonly IManualTympMeasurementSettings _manualTympMeasurementSettings;
        private readonly ITympController _tympController;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly IDeviceDetails _deviceDetails;

        /// <summary>
        /// Last desired pressure confirmed by a settings update event, or the starting Pressure. A
        /// graph change is forwarded only when its rounded value differs from this.
        /// </summary>
        private double _previousPressure;
        private readonly TympGraphEventHandler _tympGraphEventHandler;
        /// <summary>
        /// Probe status before the most recent change. Starting at Unknown lets the first
        /// UpdatePressure call through even when the rounded pressure equals _previousPressure.
        /// </summary>
        private ProbeStatus _previousProbeStatus;

        public ManualTympVm(IManualTympGraphUpdater tympGraphUpdater,
            IManualTympResultTableUpdater tableUpdater,
            IOnlineValues onlineValues,
            IMessenger messenger,
            ITympController tympController,
            ISettingsRepository settingsRepo,
            ILogger logger,
            IDeviceDetailsProvider deviceDetailsProvider)
        {
            _onlineValues = onlineValues;
            _messenger = messenger;
            _logger = logger;
            _tympController = tympController;
            _deviceDetails = deviceDetailsProvider.DeviceDetails;

            TympGraphVmInManualTymp = new ManualTympGraphVM();
            // The graph's pressure control invokes ExecuteChangePressureCommand, the entry point
            // for user pressure changes.
            TympGraphVmInManualTymp.ChangePressureCommand =
                new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(ExecuteChangePressureCommand);

            tympGraphUpdater.AddTarget(TympGraphVmInManualTymp);

            TympResultTableInManualTymp = new TympResultTableVM(true, "ManualTymp")
            {
                ResultListMaxHeight = 229.7
            };

            tableUpdater.AddTarget(TympResultTableInManualTymp);

            // Each settings object is cast to its interface, so a repository entry of another type
            // throws InvalidCastException during construction.
            _tympViewOptions = (ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            _manualTympMeasurementSettings =
                (IManualTympMeasurementSettings)settingsRepo.GetSettings(ManualTympMeasurementSettingsModelId.UniqueId);
            _generalViewOptions = (IGeneralViewOptions)settingsRepo.GetSettings(GeneralViewOptionModelId.UniqueId);

            _tympCommandRunner = new TympCommandRunner(_messenger, tympController, TympResultTableInManualTymp);
            _tympCommandRunner.SetupTableForManualTymp();

            _tympGraphEventHandler = new TympGraphEventHandler(TympGraphVmInManualTymp, tympController, _tympViewOptions,
                _messenger);

            _previousProbeStatus = ProbeStatus.Unknown;

            // Seeded once from the online values; afterwards only ProbeStatusChangedEvent changes
            // it.
            ProbeStatus = _onlineValues.ProbeStatus;

            _previousPressure = Pressure;
            if (ProbeStatus == ProbeStatus.Normal && Pressure != 0)
            {
                UpdatePressure(Pressure);
            }
            
            // Starts active, so handlers may send pressure commands until a PlatformEvent other
            // than LinkPressed arrives.
            IsManualTympActive = true;

            UpdateTympUnitText();
            UpdateOnlineTympMeasurementSettings(false);
            // Fills the probe status flags and the admittance and pressure texts before any event
            // has been received.
            UpdateFromOnlineValues(_onlineValues);
            // Registered last, so no handler can run before the fields and bound properties above
            // are set.
            SetupMessenger();
        }

        private void SetupMessenger()
        {
            _messenger.Register<ProbeStatusChangedEvent>(this, HandleEvent);
            _messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);
            _messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<PlatformEvent>(this, HandleEvent);
            _messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<TympCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ManualTympMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
        }

        public ManualTympGraphVM TympGraphVmInManualTymp
        {
            get { return GetValue<ManualTympGraphVM>(); }
            set { SetValue(value); }
        }

        public TympResultTableVM TympResultTableInManualTymp
        {
            get { return GetValue<TympResultTableVM>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Unlike the GetValue/SetValue properties, these three are plain auto-properties stored in
        /// the class itself.
        /// </summary>
        public double Pressure { set; get; }

        public ProbeStatus ProbeStatus { set; get; }
        public bool IsManualTympActive { set; get; }

        public bool ShowProbeStatus
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowProbeStatusAsLeak
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string CurrentAdmittance
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string CurrentPressure
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string TympUnitText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool ShowTympMeasurementSettings
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowProbeStatusAsOccluded
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsLeakedOrOccluded
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public int CurrentProbeToneFrequency
        {
            get
            {
                return GetValue<int>();
            }
            set
            {
                // Comparing first means the unit text is recomputed only when the frequency really
                // changes.
                if (value != CurrentProbeToneFrequency)
                {
                    SetValue(value);
                    UpdateTympUnitText();
                }
            }
        }

        /// <summary>
        /// Skips the command when the slider moves within the same multiple of 5 as the last
        /// confirmed pressure. For example, a confirmed value of 100 and a new slider value of 101
        /// both give 100, so nothing is sent.
        /// </summary>
        private void ExecuteChangePressureCommand(RoutedPropertyChangedEventArgs<double> pressure)
        {
            Pressure = pressure.NewValue;
            if (RoundedPressure != _previousPressure)
            {
                UpdatePressure(Pressure);
            }
        }

        private void UpdatePressure(double newPressure)
        {
            // Even when the rounded value is unchanged, the request is resent if the previous
            // status was Leaking, PositivePressureError or Unknown. This lets the same pressure be
            // reapplied after the probe recovers.
            if (RoundedPressure == _previousPressure &&
                _previousProbeStatus != ProbeStatus.Leaking &&
                _previousProbeStatus != ProbeStatus.PositivePressureError &&
                _previousProbeStatus != ProbeStatus.Unknown)
            {
                return;
            }
            
            // Only the settings are changed here; the device receives the pressure when the
            // resulting ManualTympMeasurementSettingsUpdatedEvent is handled.
            _messenger.Send(new SetManualTympMeasurementSettingsCommand(new TransactionId(),
                new Dictionary<ManualTympMeasurementSettingId, object> {{ManualTympMeasurementSettingId.DesiredPressure, RoundedPressure}}));
        }

        internal TympId GetCurrentTympId()
        {
            return _tympController.GetCurrentModelId();
        }

        /// <summary>
        /// Always a multiple of 5, because the integer quotient from dividing by 5 is multiplied
        /// back by 5.
        /// </summary>
        private int RoundedPressure
        {
            get { return NumberUtil.DivideAndRoundAsInt(Pressure, 5) * 5; }
        }

        private void UpdateOnlineTympMeasurementSettings(bool showSettings)
        {
            ShowTympMeasurementSettings = showSettings;
        }

        private void HandleEvent(ProbeStatusChangedEvent ev)
        {
            if (ProbeStatus != ev.ProbeStatus)
            {
                // The old status is saved before overwriting, so UpdatePressure can tell that the
                // probe is coming out of a leak.
                _previousProbeStatus = ProbeStatus;
                ProbeStatus = ev.ProbeStatus;

                // For example, going from Leaking to Sealed with Pressure at 100 resends 100,
                // since _previousProbeStatus is Leaking and the guard in UpdatePressure does not
                // skip it.
                if (IsManualTympActive && ProbeStatus == ProbeStatus.Sealed && Pressure != 0)
                {
                    UpdatePressure(Pressure);
                }
                else if (IsManualTympActive && ProbeStatus == ProbeStatus.Leaking)
                {
                    // A leak while active sets the desired pressure to 0. The settings event then
                    // also sets _previousPressure to 0.
                    ResetPressure();
                }
            }
        }

        private void HandleEvent(PlatformEvent ev)
        {
            // Any platform event other than LinkPressed deactivates the screen, so a later event
            // can reactivate it.
            IsManualTympActive = ev.Description == PlatformEventId.LinkPressed;
        }

        private void HandleEvent(ManualTympMeasurementSettingsUpdatedEvent ev)
        {
            var desiredPressure = ev.DesiredManualTympPressure;
            if (desiredPressure != null)
            {
                // Both the graph and _previousPressure take the confirmed value, so later slider
                // moves are compared against what the settings now hold.
                TympGraphVmInManualTymp.Pressure = _previousPressure = desiredPressure.Value;
                // The pressure command is sent only while the screen is active and the status is
                // Normal, Sealed or NotInsertedInEar.
                if (IsManualTympActive && (_onlineValues.ProbeStatus == ProbeStatus.Normal ||
                    (_onlineValues.ProbeStatus == ProbeStatus.Sealed || _onlineValues.ProbeStatus == ProbeStatus.NotInsertedInEar)))
                {
                    _messenger.Send(new UpdatePressureCommand(new TransactionId(), MeasurementHandlerId.UniqueId,
                        desiredPressure.Value, true));
                }
            }
        }

        /// <summary>
        /// Sends a desired pressure of 0 through the same settings command path as UpdatePressure,
        /// without its equality guard.
        /// </summary>
        private void ResetPressure()
        {
            _messenger.Send(new SetManualTympMeasurementSettingsCommand(new TransactionId(),
                new Dictionary<ManualTympMeasurementSettingId, object> {{ManualTympMeasurementSettingId.DesiredPressure, 0}}));
        }

        /// <summary>
        /// Readings are taken from the injected _onlineValues instance, not from the event, and are
        /// ignored while the device is disconnected.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            if (!_deviceDetails.Connected)
            {
                return;
            }

            UpdateFromOnlineValues(_onlineValues);
        }

        private void UpdateFromOnlineValues(IOnlineValues onlineValues)
        {
            // A null argument, used on disconnect, clears every probe status flag.
            if (onlineValues == null)
            {
                UpdateProbeStatus(ProbeStatus.Unknown, 0, 0);
                return;
            }
            
            // A NaN admittance means there is no valid reading. Leaking is still shown, but any
            // other status is treated as Unknown.
            if (double.IsNaN(onlineValues.CurrentAdmittance.Magnitude))
            {
                if (onlineValues.ProbeStatus == ProbeStatus.Leaking)
                {
                    UpdateProbeStatus(onlineValues.ProbeStatus, double.NaN, double.NaN);
                    return;
                }

                UpdateProbeStatus(ProbeStatus.Unknown, double.NaN, double.NaN);
                return;
            }

            UpdateProbeStatus(onlineValues.ProbeStatus, onlineValues.CurrentAdmittance.Magnitude,
                onlineValues.CurrentPressure);
        }

        private void UpdateProbeStatus(ProbeStatus probeStatus, double currentAdmittance, double currentPressure)
        {
            // Unknown, Leaking and Occluded only set flags and leave the admittance and pressure
            // texts at their previous values.
            switch (probeStatus)
            {
                case ProbeStatus.Unknown:
                    ShowProbeStatus = false;
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = false;
                    break;
                case ProbeStatus.Leaking:
                    ShowProbeStatus = true;
                    ShowProbeStatusAsLeak = true;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = true;
                    break;
                case ProbeStatus.Occluded:
                    ShowProbeStatus = true;
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = true;
                    IsLeakedOrOccluded = true;
                    break;
                default:
                    // Formatted in the current culture. For example, admittance 0.73 becomes "0.7"
                    // and pressure -12.4 becomes "-12". The status display is shown only when the
                    // admittance is a number.
                    CurrentAdmittance = currentAdmittance.ToString("F1");
                    CurrentPressure = currentPressure.ToString("F0");
                    ShowProbeStatus = !double.IsNaN(currentAdmittance);
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = false;
                    break;
            }
        }

        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            // A connect event changes nothing here; the display refreshes on the next
            // OnlineValuesUpdatedEvent.
            if (!ev.Connected)
            {
                UpdateOnlineTympMeasurementSettings(false);
                UpdateFromOnlineValues(null);
            }
        }

        private void HandleEvent(TympCurveInitializedEvent ev)
        {
            // Events for any tymp other than the controller's current model are ignored.
            if (GetCurrentTympId() != ev.AggregateId)
            {
                return;
            }

            UpdateOnlineTympMeasurementSettings(true);
        }

        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            if (GetCurrentTympId() != ev.AggregateId)
            {
                return;
            }

            // The desired pressure is reset only while the screen is active and the ResetPressure
            // setting is on. The settings panel is hidden in either case.
            if (IsManualTympActive && _manualTympMeasurementSettings.ResetPressure)
            {
                ResetPressure();
            }

            UpdateOnlineTympMeasurementSettings(false);
        }

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // Only a change of probe tone matters here, and the frequency setter refreshes the
            // unit text.
            if (!ev.HasNewProbeTone())
            {
                return;
            }

            var newFrequency = ev.GetProbeTone();
            CurrentProbeToneFrequency = newFrequency;
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // A null unit means the unit did not change in this update.
            if (ev.GetUnit() != null)
            {
                UpdateTympUnitText();
            }
        }

        private void UpdateTympUnitText()
        {
            // Uses the configured unit, or DefaultValueConstants.DefaultUnit when none is set,
            // together with the current probe tone frequency.
            TympUnitText =
                EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit,
                    CurrentProbeToneFrequency);
        }
    }
}
