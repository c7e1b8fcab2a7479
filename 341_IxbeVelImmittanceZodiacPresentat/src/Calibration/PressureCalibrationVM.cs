/*
 * Drives the pressure part of the calibration screen by sending user commands to ZCal and turning
 * messenger events from the device into graph points, averaged readings and enable states. Live
 * PressureReadingEvent samples feed the monitor graph. PressureGaugeReadingEvent steps carry one
 * of the targets 0, -600, -300, 200 or 400; each step stores the probe and device averages and
 * enables only the gauge entry for the current stable target. Entering a gauge value sends it to
 * ZCal and marks that target done, so repeated events for it are ignored.
 * CalibrationInfoUpdateEvent sets IsRunning and refreshes enable states, and
 * SavePressureCalEnabled doubles as the flag that makes Leaving offer to save.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements.Calibration;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    class PressureCalibrationVM : CalibrationVMBase
    {
        /// <summary>
        /// Owns the graph view model; all graph configuration and points go through its GraphVm.
        /// </summary>
        public PressureMonitorGraphUpdater PressureMonitorGraphUpdater { get; protected set; }
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set together with SavePressureCalEnabled and read by Leaving to decide whether to show
        /// the save prompt.
        /// </summary>
        private bool _showSaveDialog;
        /// <summary>
        /// Target pressure of the most recent gauge reading event, used by
        /// PressureGaugeReadingCommandExecute to pick which gauge value to send.
        /// </summary>
        private int _currentPressureGaugeReading;
        /// <summary>
        /// Target whose gauge reading was last submitted; -1 matches none of the targets 0, -600,
        /// -300, 200 or 400, so no step counts as done at the start.
        /// </summary>
        private int _currentPressureGaugeReadingDone = -1;

        public PressureCalibrationVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device, IDialogService dialogService)
            : base(messenger, deviceDetailsProvider, device)
        {
            _dialogService = dialogService;
            TurnOnRegulation = false;
            // Each gauge entry starts at its nominal pressure and may be adjusted by 50 either
            // way, e.g. -600 within -650..-550.
            PressureGaugeM600VM = new SingleUpdownVM(-600) { Minimum = -650, Maximum = -550 };
            PressureGaugeM300VM = new SingleUpdownVM(-300) { Minimum = -350, Maximum = -250 };
            PressureGauge200VM = new SingleUpdownVM(200) { Minimum = 150, Maximum = 250 };
            PressureGauge400VM = new SingleUpdownVM(400) { Minimum = 350, Maximum = 450 };
            // Graph window length 10..60 and averaging time 1..5, starting at 10 and 2; changes
            // are pushed straight to the graph.
            TimeRangeVM = new SingleUpdownVM(10) { Maximum = 60, Minimum = 10 };
            AvgTimeRangeVM = new SingleUpdownVM(2) { Maximum = 5, Minimum = 1 };
            TimeRangeVM.ValueChanged += SetMonitorTimeRange;
            AvgTimeRangeVM.ValueChanged += SetMonitorAvgTimeRange;
            // Pressing Enter in a gauge field submits the reading, the same as
            // PressureGaugeReadingCommand.
            PressureGaugeM600VM.Enter += PressureGaugeReadingCommandExecute;
            PressureGaugeM300VM.Enter += PressureGaugeReadingCommandExecute;
            PressureGauge200VM.Enter += PressureGaugeReadingCommandExecute;
            PressureGauge400VM.Enter += PressureGaugeReadingCommandExecute;
            PressureMonitorGraphUpdater = new PressureMonitorGraphUpdater(new PressureMonitorGraphVM());
            // Live pressure samples feed the graph, and gauge reading events drive the sensor
            // calibration steps.
            Messenger.Register<PressureReadingEvent>(this, HandleEvent);
            Messenger.Register<PressureGaugeReadingEvent>(this, HandleEvent);
            StartManualTestCommand =
                new DelegateCommand(StartManualTestCommandExecute);
            StartCalibrationCommand =
                new DelegateCommand(StartCalibrationCommandExecute);
            StopTestCommand = new DelegateCommand(StopTestCommandExecute);
            PressureGaugeReadingCommand =
                new DelegateCommand(PressureGaugeReadingCommandExecute);
            SavePressureCalCommand = new DelegateCommand(SavePressureCalCommandExecute);
            StartNegativePressureSafetyTestCommand =
                new DelegateCommand(StartNegativePressureSafetyTestCommandExecute);
            StartPositivePressureSafetyTestCommand =
                new DelegateCommand(StartPositivePressureSafetyTestCommandExecute);
            ResetSensorCalibrationElements();
            UpdateVM();
            // UpdateVM may set SavePressureCalEnabled, which also sets _showSaveDialog; clearing
            // the flag afterwards keeps data already present at construction from triggering a
            // save prompt.
            _showSaveDialog = false;
        }

        /// <summary>
        /// Returns every calibration field to its start state: nominal gauge values, NaN averages
        /// (no reading yet), empty status, and no current or done target.
        /// </summary>
        private void ResetSensorCalibrationElements()
        {
            PressureGaugeM600VM.Value = -600;
            PressureGaugeM300VM.Value = -300;
            PressureGauge200VM.Value = 200;
            PressureGauge400VM.Value = 400;

            ProbeAvg0 = double.NaN;
            ProbeAvgM600 = double.NaN;
            ProbeAvgM300 = double.NaN;
            ProbeAvg200 = double.NaN;
            ProbeAvg400 = double.NaN;

            DeviceAvg0 = double.NaN;
            DeviceAvgM600 = double.NaN;
            DeviceAvgM300 = double.NaN;
            DeviceAvg200 = double.NaN;
            DeviceAvg400 = double.NaN;

            SensorCalStatus = "";
            _currentPressureGaugeReading = 0;
            _currentPressureGaugeReadingDone = -1;
        }

        private void SetMonitorAvgTimeRange(double time)
        {
            PressureMonitorGraphUpdater.GraphVm.SetAverageTime(time);
        }

        private void SetMonitorTimeRange(double range)
        {
            PressureMonitorGraphUpdater.GraphVm.SetRange(range);
        }

        /// <summary>
        /// Creates an instance without dependencies, gauge view models, graph updater, commands or
        /// messenger registrations.
        /// </summary>
        public PressureCalibrationVM() { }

        /// <summary>
        /// Returns true only when the user chose Yes and the calibration was saved. On No or Cancel
        /// the flag is cleared so the prompt is not shown again, and false is returned; with
        /// nothing pending it returns false without asking.
        /// </summary>
        public override bool Leaving()
        {
            if (_showSaveDialog)
            {
                string text = ActiveProbe == ProbeType.Diagnostic
                    ? StringResource.QuickCheckProbe
                    : StringResource.DiagnosticProbe;

                if (_dialogService.ShowMessageBox(
                    StringResource.SaveCalibration,
                    string.Format(
                        StringResource.DoYouWantToSaveThe0CalibrationToThe1,
                        StringResource.Pressure,
                        text),
                    JalvetroMessageBoxButtons.YesNoCancel)
                    == JalvetroMessageBoxResult.Yes)
                {
                    SavePressureCalCommandExecute();
                    return true;
                }
                else
                    _showSaveDialog = false;
            }
            return false;
        }

        /// <summary>
        /// The setter also copies the value into _showSaveDialog, so enabling save arms the leave
        /// prompt and disabling it disarms it.
        /// </summary>
        public bool SavePressureCalEnabled
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                _showSaveDialog = value;
            }
        }

        /// <summary>
        /// Stores the value and forwards it as the target pressure; without a connected device only
        /// the stored value changes.
        /// </summary>
        public double ManualPressure
        {
            get { return GetValue<double>(); }
            set
            {
                SetValue(value);
                SetManualPressure(value);
            }
        }

        public double TargetPressure
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double ProbePressure
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public bool IsRunning
        {
            get { return GetValue<bool>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// Passed with every SetTargetPressure call, both when a manual test starts and when
        /// ManualPressure changes.
        /// </summary>
        public bool TurnOnRegulation
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public double PumpPressure
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// UpdateVM resets this to NextEnterReading, and the 400 step sets it to Finish.
        /// </summary>
        public string NextButtonText
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public ICommand StartManualTestCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand StartCalibrationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand StopTestCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand PressureGaugeReadingCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand SavePressureCalCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand StartNegativePressureSafetyTestCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand StartPositivePressureSafetyTestCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Configures the monitor graph for the newly selected tab, then aborts any running
        /// calibration so that switching tabs stops the current test.
        /// </summary>
        protected override void TabSelectionChangedCommandExecute(SelectionChangedEventArgs eventArgs)
        {
            // Selection changes whose first added item is not a TabItem are ignored; the tab's Tag
            // must hold a CalOverviewField for the cast below.
            if (eventArgs.AddedItems.Count == 0 || !(eventArgs.AddedItems[0] is TabItem))
            {
                return;
            }
            CalOverviewField field = (CalOverviewField)((TabItem)eventArgs.AddedItems[0]).Tag;

            // Points from the previous tab are dropped before the axes change.
            PressureMonitorGraphUpdater.GraphVm.ClearPoints();
            switch (field)
            {
                // The manual tab uses the user's window, averaging time and autoscale choice.
                case CalOverviewField.PressureManual:
                    PressureMonitorGraphUpdater.GraphVm.ShowTarget = true;
                    PressureMonitorGraphUpdater.GraphVm.YMin = -650;
                    PressureMonitorGraphUpdater.GraphVm.YMax = 450;
                    PressureMonitorGraphUpdater.GraphVm.ShowChangeValue = true;
                    PressureMonitorGraphUpdater.GraphVm.AutoScale = AutoScale;
                    SetMonitorTimeRange(TimeRangeVM.Value);
                    SetMonitorAvgTimeRange(AvgTimeRangeVM.Value);
                    break;
                // The safety tab uses a fixed, wider axis of -810..610, a window of 20 and
                // averaging of 2.
                case CalOverviewField.PressureSafety:
                    PressureMonitorGraphUpdater.GraphVm.ShowTarget = false;
                    PressureMonitorGraphUpdater.GraphVm.AutoScale = false;
                    PressureMonitorGraphUpdater.GraphVm.YMin = -810;
                    PressureMonitorGraphUpdater.GraphVm.YMax = 610;
                    PressureMonitorGraphUpdater.GraphVm.ShowChangeValue = false;
                    SetMonitorTimeRange(20);
                    SetMonitorAvgTimeRange(2);
                    break;
                // Every other tab uses fixed -650..450 axes with the target shown.
                default:
                    PressureMonitorGraphUpdater.GraphVm.ShowTarget = true;
                    PressureMonitorGraphUpdater.GraphVm.AutoScale = false;
                    PressureMonitorGraphUpdater.GraphVm.YMin = -650;
                    PressureMonitorGraphUpdater.GraphVm.YMax = 450;
                    PressureMonitorGraphUpdater.GraphVm.ShowChangeValue = false;
                    SetMonitorTimeRange(20);
                    SetMonitorAvgTimeRange(2);
                    break;
            }
            ZCal.AbortCalibration();
        }

        /// <summary>
        /// Pushed to the graph immediately; the manual tab also reapplies it when selected.
        /// </summary>
        public bool AutoScale
        {
            get { return GetValue<bool>(); }
            set
            {
                SetValue(value);
                PressureMonitorGraphUpdater.GraphVm.AutoScale = value;
            }
        }

        private void StartNegativePressureSafetyTestCommandExecute()
        {
            StartPressureSafetyTest(false);
        }

        private void StartPositivePressureSafetyTestCommandExecute()
        {
            StartPressureSafetyTest(true);
        }

        /// <summary>
        /// Does nothing while a test runs or when no device is connected. The wait cursor covers
        /// the start call, and the finally block restores it even if the call throws.
        /// </summary>
        private void StartPressureSafetyTest(bool positive)
        {
            if (IsRunning || !ZodiacDevConnected)
            {
                return;
            }

            PressureMonitorGraphUpdater.GraphVm.ClearPoints();
            System.Windows.Application.Current.MainWindow.Cursor = Cursors.Wait;
            try
            {
                ZCal.StartPressureSafetyTest(ActiveProbe, positive);
            }
            finally
            {
                System.Windows.Application.Current.MainWindow.Cursor = null;
            }
        }

        private void StartManualTestCommandExecute()
        {
            if (IsRunning || !ZodiacDevConnected)
            {
                return;
            }

            PressureMonitorGraphUpdater.GraphVm.ClearPoints();
            // Target and regulation flag are sent before the test starts, so it begins with them.
            ZCal.SetTargetPressure(TargetPressure, TurnOnRegulation);
            ZCal.StartManualPressureTest();
        }

        private void StartCalibrationCommandExecute()
        {
            if (IsRunning || !ZodiacDevConnected)
            {
                return;
            }
            PressureMonitorGraphUpdater.GraphVm.ClearPoints();
            // Clears old averages and gauge entries so a new run starts from NaN and nominal
            // values.
            ResetSensorCalibrationElements();
            _currentPressureGaugeReading = 0;
            ZCal.StartPressureSensorCalibration();
        }

        /// <summary>
        /// Aborts whenever the device is connected, whether or not a test is running.
        /// </summary>
        private void StopTestCommandExecute()
        {
            if (!ZodiacDevConnected)
            {
                return;
            }
            ZCal.AbortCalibration();
        }

        private void SetManualPressure(double p)
        {
            if (!ZodiacDevConnected)
            {
                return;
            }
            TargetPressure = p;
            ZCal.SetTargetPressure(p, TurnOnRegulation);
        }

        /// <summary>
        /// Updates the readouts and the graph for every sample, whether or not a test is running.
        /// </summary>
        private void HandleEvent(PressureReadingEvent ev)
        {
            PumpPressure = ev.PumpPressure;
            ProbePressure = ev.ProbePressure;
            PressureMonitorGraphUpdater.GraphVm.AddPoint(
                ev.Time,
                ev.TargetPressure,
                ev.ProbePressure,
                ev.PumpPressure);
        }

        /// <summary>
        /// Submits the gauge value for the current target. It marks that target done so later
        /// events for it are ignored, and it disables every gauge entry until a new step enables
        /// one. It then sends the matching value to ZCal; a current target of 0 matches no case, so
        /// nothing is sent.
        /// </summary>
        private void PressureGaugeReadingCommandExecute()
        {
            _currentPressureGaugeReadingDone = _currentPressureGaugeReading;
            PressureGaugeM600VM.Enabled =
                PressureGaugeM300VM.Enabled =
                PressureGauge200VM.Enabled =
                PressureGauge400VM.Enabled =
                PressureGaugeEnabled =
                    false;
            SensorCalStatus = "";
            switch (_currentPressureGaugeReading)
            {
                case -600:
                    ZCal.PressureGaugeReading(PressureGaugeM600VM.Value);
                    break;
                case -300:
                    ZCal.PressureGaugeReading(PressureGaugeM300VM.Value);
                    break;
                case 200:
                    ZCal.PressureGaugeReading(PressureGauge200VM.Value);
                    break;
                case 400:
                    ZCal.PressureGaugeReading(PressureGauge400VM.Value);
                    break;
            }
        }

        /// <summary>
        /// Builds two five-point tables from nominal pressure, measured average and gauge reading,
        /// with 0 as the reading of the 0 point. The device table uses the device averages and the
        /// probe table the probe averages; averages not measured stay NaN.
        /// </summary>
        private void SavePressureCalCommandExecute()
        {
            List<CalibrationPressurePoint> defaultPoints =
                new List<CalibrationPressurePoint>
                {
                    new CalibrationPressurePoint(0, DeviceAvg0, 0),
                    new CalibrationPressurePoint(-600, DeviceAvgM600, PressureGaugeM600VM.Value),
                    new CalibrationPressurePoint(-300, DeviceAvgM300, PressureGaugeM300VM.Value),
                    new CalibrationPressurePoint(200, DeviceAvg200, PressureGauge200VM.Value),
                    new CalibrationPressurePoint(400, DeviceAvg400, PressureGauge400VM.Value),
                };

            List<CalibrationPressurePoint> probePoints =
                new List<CalibrationPressurePoint>
                {
                    new CalibrationPressurePoint(0, ProbeAvg0, 0),
                    new CalibrationPressurePoint(-600, ProbeAvgM600, PressureGaugeM600VM.Value),
                    new CalibrationPressurePoint(-300, ProbeAvgM300, PressureGaugeM300VM.Value),
                    new CalibrationPressurePoint(200, ProbeAvg200, PressureGauge200VM.Value),
                    new CalibrationPressurePoint(400, ProbeAvg400, PressureGauge400VM.Value),
                };

            // ZCal saves for the active probe and calibration id, then both tables are published
            // on the messenger, the probe table tagged by the active probe type.
            ZCal.PressureCalibrationSave(ActiveProbe, ThisCalId);

            Messenger.Send(new CalibrationPressureCmd
                           (
                               CalibrationPressureSensor.Device,
                               defaultPoints
                            ));

            Messenger.Send(new CalibrationPressureCmd
                           (
                               (ActiveProbe == ProbeType.Diagnostic)
                                   ? CalibrationPressureSensor.DiagnosticProbe
                                   : CalibrationPressureSensor.QuickCheckProbe,
                               probePoints
                            ));
        }

        /// <summary>
        /// Handles one calibration step and is ignored when no test runs or the target's reading
        /// was already submitted. For example, an unstable -300 event stores the averages, shows
        /// the stabilizing message and keeps every entry disabled. A following stable -300 event
        /// enables only PressureGaugeM300VM and so PressureGaugeEnabled. After entry, done becomes
        /// -300 and further -300 events are dropped.
        /// </summary>
        private void HandleEvent(PressureGaugeReadingEvent ev)
        {
            // Recorded before the checks, so the gauge command targets the latest step even when
            // this event is otherwise ignored.
            _currentPressureGaugeReading= ev.TargetPressure;
            if (!IsRunning || _currentPressureGaugeReadingDone == _currentPressureGaugeReading)
                return;
            SensorCalStatus = ev.Unstable
                                  ? string.Format(StringResource.StabilizingPressureAt0daPa, ev.TargetPressure)
                                  : string.Format(StringResource.PressureIsStableAt0daPaWaitingForReading,
                                                  ev.TargetPressure);
            switch (ev.TargetPressure)
            {
                // The 0 step only stores averages and changes no enable state, since no gauge
                // reading is taken for it.
                case 0:
                    ProbeAvg0 = ev.ProbeAvgPressure;
                    DeviceAvg0 = ev.DeviceAvgPressure;
                    break;
                case -600:
                    ProbeAvgM600 = ev.ProbeAvgPressure;
                    DeviceAvgM600 = ev.DeviceAvgPressure;
                    PressureGaugeM600VM.Enabled = !ev.Unstable;
                    PressureGaugeM300VM.Enabled = PressureGauge200VM.Enabled = PressureGauge400VM.Enabled = false;
                    break;
                case -300:
                    ProbeAvgM300 = ev.ProbeAvgPressure;
                    DeviceAvgM300 = ev.DeviceAvgPressure;
                    PressureGaugeM300VM.Enabled = !ev.Unstable;
                    PressureGaugeM600VM.Enabled = PressureGauge200VM.Enabled = PressureGauge400VM.Enabled = false;
                    break;
                case 200:
                    ProbeAvg200 = ev.ProbeAvgPressure;
                    DeviceAvg200 = ev.DeviceAvgPressure;
                    PressureGauge200VM.Enabled = !ev.Unstable;
                    PressureGaugeM600VM.Enabled = PressureGaugeM300VM.Enabled = PressureGauge400VM.Enabled = false;
                    break;
                // The 400 step also relabels the next button to Finish.
                case 400:
                    ProbeAvg400 = ev.ProbeAvgPressure;
                    DeviceAvg400 = ev.DeviceAvgPressure;
                    PressureGauge400VM.Enabled = !ev.Unstable;
                    PressureGaugeM600VM.Enabled = PressureGaugeM300VM.Enabled = PressureGauge200VM.Enabled = false;
                    NextButtonText = StringResource.Finish;
                    break;
            }
            // True only when one entry is enabled, which happens when the current nonzero target
            // is stable.
            PressureGaugeEnabled =
                (PressureGaugeM600VM.Enabled) ||
                (PressureGaugeM300VM.Enabled) ||
                (PressureGauge200VM.Enabled) ||
                (PressureGauge400VM.Enabled);
        }

        public double ProbeAvg0
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double ProbeAvgM600
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double ProbeAvgM300
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double ProbeAvg200
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double ProbeAvg400
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double DeviceAvg0
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double DeviceAvgM600
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double DeviceAvgM300
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double DeviceAvg200
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double DeviceAvg400
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public SingleUpdownVM PressureGaugeM600VM { get; protected set; }

        public SingleUpdownVM PressureGaugeM300VM { get; protected set; }

        public SingleUpdownVM PressureGauge200VM { get; protected set; }

        public SingleUpdownVM PressureGauge400VM { get; protected set; }

        public SingleUpdownVM TimeRangeVM { get; protected set; }

        public SingleUpdownVM AvgTimeRangeVM { get; protected set; }

        public bool PressureGaugeEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// IsRunning follows whether the calibration info has ended; at the end the status text is
        /// cleared, and UpdateVM then disables every gauge entry.
        /// </summary>
        protected override void HandleEvent(CalibrationInfoUpdateEvent ev)
        {
            IsRunning = !CalibrationInfoHelper.IsEnded(ev.Info);
            if (!IsRunning)
            {
                SensorCalStatus = "";
            }

            UpdateVM();
        }

        public string SensorCalStatus
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// Offers to save the old probe's calibration before the base switches the probe, then
        /// resets all fields and recomputes save and enable state for the new probe.
        /// </summary>
        protected override void HandleEvent(ActiveProbeChangedEvent ev)
        {
            Leaving();
            base.HandleEvent(ev);
            ResetSensorCalibrationElements();
            UpdateVM();
        }

        /// <summary>
        /// Save is enabled only when ZCal has pressure calibration to store for the active probe
        /// and IsIdEntered holds; this also arms or disarms the leave prompt. NextButtonText is
        /// reset on every call, which replaces Finish.
        /// </summary>
        private void UpdateVM()
        {
            SavePressureCalEnabled = ZCal.AnyPressureCalibrationToStore(ActiveProbe) && IsIdEntered;

            NextButtonText = StringResource.NextEnterReading;

            if (!IsRunning)
            {
                PressureGaugeM600VM.Enabled =
                    PressureGaugeM300VM.Enabled =
                    PressureGauge200VM.Enabled =
                    PressureGauge400VM.Enabled =
                        PressureGaugeEnabled = false;
            }
        }
    }

    /// <summary>
    /// Holds the graph view model that PressureCalibrationVM configures and feeds through GraphVm.
    /// </summary>
    public class PressureMonitorGraphUpdater
    {
        public PressureMonitorGraphUpdater(PressureMonitorGraphVM graphVm)
        {
            GraphVm = graphVm;
        }

        public PressureMonitorGraphVM GraphVm { get; set; }

        private void ClearAll()
        {
            GraphVm.Shapes.Clear();
        }
    }
}
