namespace IxbeVel.Immittance.DemoDevices
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Numerics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using NorsaVel.FeatureLicense.Util;
    using IxbeVel.Immittance.DataController.Interface.Patient;
    using IxbeVel.Immittance.DataModel.Interface;
    using IxbeVel.Immittance.DataModel.Interface.Patient;
    using IxbeVel.Immittance.DataModel.Interface.Reflex;
    using IxbeVel.Immittance.DataModel.Interface.Tymp;
    using IxbeVel.Immittance.DemoDevices.ZodiacDemoControl;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Tymp;
    using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
    using IxbeVel.Immittance.TestModel.Interface;
    using IxbeVel.Immittance.TestModel.Interface.ETFP;
    using IxbeVel.Immittance.TestModel.Interface.Reflex;
    using IxbeVel.Immittance.TestModel.Interface.Sequence;
    using IxbeVel.Immittance.TestModel.Interface.Tymp;
    using IxbeVel.Immittance.Zodiac.Interface;
    using IxbeVel.Immittance.Zodiac.Interface.Calibration;
    using ValdaVan.Modules.Common.Logger.Interface;
    using IxbeVel.Immittance.Interface.Reflex;

    /// <summary>
    /// Represents a Zodiac demo device that supports Tymp, Reflex and Sequence
    /// </summary>
    public sealed class ZodiacDemoDevice : DemoDeviceBase, IZodiacDevice
    {
        private IZodiacDeviceStatusSink _zodiacDeviceStatusSink;
        private readonly ZodiacDemoDeviceSequenceWorker _sequenceWorker;
        private IPatientController _patientController;
        private readonly ILogger _logger;
        private int _tympCurveNumber = 1;
        private int _reflexCurveNumber = 1;
        private MeasurementType _measurementType = MeasurementType.NoTest;
        private ZodiacDemoCalibration _calibration;
        private string _segment = string.Empty;
        private ProbeType _activeProbe = ProbeType.ScreenerProbe;
        private readonly IList<Capability> _capabilities;

        private ZodiacDemoControl.ControlWindow _controlWindow;
        private readonly ControlViewModel _viewModel;
        private bool _disposed;

        private HardwareInfo _hardwareInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="patientController"></param>
        /// <param name="segment"></param>
        public ZodiacDemoDevice(ILogger logger, IPatientController patientController, string segment = "Clinical")
            : base(logger)
        {
            _logger = logger;
            _segment = segment;
            _sequenceWorker = new ZodiacDemoDeviceSequenceWorker(this);

            CurrentEar = Ear.RightEar;
            Name = "Zodiac " + _segment + " Demo";

            _viewModel = new ControlViewModel(this);
            _viewModel.Initialize(CurrentEar);

            _capabilities = DemoCapabilities.GetCapabilities(segment);

            //Initialize the DAL for zodiac
            _patientController = patientController;

            //Initialize cal device
            _calibration = new ZodiacDemoCalibration(this);
        }

        /// <summary>
        /// The calibration interface 
        /// </summary>
        public IZodiacCalibration Calibration { get { return _calibration; } }


        [ExcludeFromCodeCoverage]
        private void ShowControlWindow()
        {
            if (Application.Current != null)
            {
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(ShowControlWindow_NotThreadSafe));
                }
                else
                {
                    ShowControlWindow_NotThreadSafe();
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void ShowControlWindow_NotThreadSafe()
        {
            PossiblyShowControlWindow(true);
        }


        /// <summary>
        /// Shows the control window if the "showWindow" parameter is true
        /// </summary>
        /// <param name="showWindow"></param>
        internal void PossiblyShowControlWindow(bool showWindow)
        {
            if (_controlWindow == null)
            {
                _controlWindow = new ControlWindow();
                _controlWindow.DataContext = _viewModel;
                // Closing the window by hand disconnects the device, which keeps the window and
                // the connection state in step.
                _controlWindow.Closed += _controlWindow_Closed;
                _controlWindow.Title = Name;
            }

            if (showWindow)
            {
                // Show is queued even when already on the UI thread, so the window appears after
                // the current dispatcher work finishes. The null check inside covers the window
                // being closed before the queued call runs.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (_controlWindow != null)
                    {
                        _controlWindow.Show();
                        // Minimized right after Show so the demo window exists without covering
                        // the host application.
                        _controlWindow.WindowState = WindowState.Minimized;
                    }
                }));
            }
        }

        [ExcludeFromCodeCoverage]
        private void _controlWindow_Closed(object sender, EventArgs e)
        {
            // Cleared before Disconnect so the CloseControlWindow call inside Disconnect returns
            // early and does not try to close a window that is already closing.
            _controlWindow = null;
            Disconnect();
        }

        [ExcludeFromCodeCoverage]
        private static void CloseWindow(Window win)
        {
            try
            {
                if (Application.Current == null)
                {
                    return;
                }
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    //Not on the UI thread, or this is a Demo mode window running from a diffrent thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { CloseWindow(win); }));
                }
                else
                {
                    if (win != null)
                    {
                        win.Close();
                    }
                }
            }
            catch
            {}
        }


        internal void CloseControlWindow()
        {
            if (_controlWindow == null)
            {
                return;
            }
            CloseWindow(_controlWindow);
            // Cleared straight away even though the actual close may still be queued on the
            // dispatcher.
            _controlWindow = null;
        }

        internal override void SetProbeStatus(ProbeStatus status)
        {
            // The view model is written only on a real change to avoid a redundant property
            // notification.
            base.SetProbeStatus(status); //base updates this classes CurrentProbeStatus

            if (_viewModel.MyProbeStatus != status)
            {
                _viewModel.MyProbeStatus = status;
            }
        }


        #region IImmittanceDevice Implementation

        /// <summary>
        /// The device info
        /// </summary>
        public override DeviceInfo DeviceInfo
        {
            get
            {
                return GetDemoDeviceInfo(Name, DeviceType.Zodiac, DeviceSubType.Screener);
            }
        }

        /// <summary>
        /// Connect to the device
        /// </summary>
        /// <returns>True if connected successfully, otherwise false</returns>
        [ExcludeFromCodeCoverage]
        public override bool Connect()
        {
            // The window is requested before base.Connect, so it shows even when the connect
            // fails.
            if (this.ShouldWeShowControlWindow())
            {
                ShowControlWindow();
            }
            bool connected = base.Connect();
            _viewModel.Connected = connected;
            return connected;
        }

        /// <summary>
        /// Invoked after the device is connected
        /// </summary>
        protected override void Connected()
        {
            IPatientReadModel current = _patientController.GetCurrentModel();
            if (current != null)
            {
                this.Patient = current.Patient;
            }
            else
            {
                _logger.WriteVerbose("Current patient model returned null on Zodiac demo device connect.");
            }
            base.Connected();
        }
        
        /// <summary>
        /// Disconnect from the device
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override void Disconnect()
        {
            base.Disconnect();
            CloseControlWindow();
        }

        /// <summary>
        /// The demo device should only show the control window when we are running in OtoAccess.
        /// Because other applications such as the Zodiac Tymp can run it just to be able to behave
        /// like a Zodiac to the software under test, we don't want the window to show up since it
        /// adds clicking overhead and also there is no need to see the window in those applications.
        /// </summary>
        /// <returns></returns>
        private bool ShouldWeShowControlWindow()
        {
            string currentProcess = Process.GetCurrentProcess().ProcessName;
            Logger.WriteVerbose("ShouldWeShowControlWindow says: currentProcess.ProcessName = " + currentProcess);
            // Case-insensitive match on the process name.
            return currentProcess.IndexOf("OTO", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Starts a tymp measurement
        /// </summary>
        /// <param name="isManual">True if manual</param>
        internal override void StartTympMeasurementAsync(bool isManual)
        {
            if (!IsConnected)
            {
                Connect();
            }
            // The running flag is set before the task is even created, so observers see the
            // measurement as running before any curve data exists.
            StateMachine.IsTympRunning = true;

            Action<int, SweepDirection, int, int, bool, bool, TympMeasurementStopCriteria> makeCurveAction = MakePressureSweep;
            Task makeCurveTask;

            // Launch task to make the curve asynchronously...
            if (_activeProbe == ProbeType.ScreenerProbe)
            {
                makeCurveTask = new Task( () => makeCurveAction(TympDeviceSettings.PumpSpeedScreener, TympDeviceSettings.SweepDirectionScreener, TympDeviceSettings.MinimumPressureScreener, TympDeviceSettings.MaximumPressureScreener, isManual, TympDeviceSettings.TympTypeCalculationEnabledScreener, TympDeviceSettings.TympMeasurementStopCriteriaScreener) );
            }
            else
            {
                makeCurveTask = new Task( () => makeCurveAction(TympDeviceSettings.PumpSpeedDiagnostic, TympDeviceSettings.SweepDirectionDiagnostic, TympDeviceSettings.MinimumPressureDiagnostic, TympDeviceSettings.MaximumPressureDiagnostic, isManual, TympDeviceSettings.TympTypeCalculationEnabledDiagnostic, TympDeviceSettings.TympMeasurementStopCriteriaDiagnostic) );
            }
            // MeasurementType is set before Start so its change notification precedes any curve
            // data from the task.
            this.MeasurementType = isManual ? MeasurementType.ManualTest : MeasurementType.AutoTest;
            Logger.WriteVerbose("ZodiacDemoDevice says: Starting Tymp measurement");
            // The task is not awaited; exceptions inside MakePressureSweep are not observed here.
            makeCurveTask.Start();
        }

        /// <summary>
        /// Set the active ear
        /// </summary>
        /// <param name="ear">The active ear</param>
        public override void SetEar(Ear ear)
        {
            CurrentEar = ear;
            _viewModel.SelectedEar = ear;
        }

        #endregion


        /// <summary>
        /// The zodiac demo device mode.
        /// Used for UnitTesting only and is not implemented yet for the demo device
        /// </summary>
        public ZodiacDeviceMode Mode { get; set; }

        /// <summary>
        /// GET/SET the type of test being performed.
        /// </summary>
        public override MeasurementType MeasurementType
        {
            get { return _measurementType; }
            set
            {
                // Only real changes are sent to the status sink.
                if (_measurementType == value)
                {
                    return;
                }
                _measurementType = value;
                ImmittanceStatusSink.ActiveMeasurementTypeChanged(MeasurementType);
            }
        }

        /// <summary>
        /// Used in tests
        /// </summary>
        public bool ReadyForMeasurement
        {
            get
            {
                ProbeStatus status = CurrentProbeStatus;
                return (status == ProbeStatus.Sealed ||
                        status == ProbeStatus.Blocked ||
                        status == ProbeStatus.Misconnection); //This line was for some wierd mis-connection behaviour seen in the wild
            }
        }

        internal string Segment
        {
            get { return _segment; }
        }


        /// <summary>
        /// Called when the ear selection changes
        /// </summary>
        internal void EarChanged()
        {
            // The sink is told the ear opposite to the one now selected in the window.
            Ear oppositeEar = ((_viewModel.SelectedEar == Ear.RightEar) ? Ear.LeftEar : Ear.RightEar);
            ImmittanceStatusSink.EarChanged(oppositeEar);
        }

        /// <summary>
        /// Called when the start button receives a click.
        /// In the Demo control window this is always for enabling auto tymp
        /// </summary>
        internal void StartRequested()
        {
            ImmittanceStatusSink.StartRequested();
        }

        /// <summary>
        /// This is called when one of the probe radio buttons changes its status.
        /// We use what we got and determine if we need to emit the ProbeChanged event.
        /// </summary>
        /// <param name="screenerActive"></param>
        /// <param name="diagnosticActive"></param>
        internal void ActiveProbeChanged(bool screenerActive, bool diagnosticActive)
        {
            // Determine which one of the radio fields provided was active.
            ProbeType potentiallyNewActiveProbe = ProbeType.None;
            if (screenerActive)
            {
                potentiallyNewActiveProbe = ProbeType.ScreenerProbe;
            }
            else if (diagnosticActive)
            {
                potentiallyNewActiveProbe = ProbeType.DiagnosticProbe;
            }

            // If the active probe has changed, then emit the ProbeChanged event.
            if (_activeProbe != potentiallyNewActiveProbe)
            {
                _activeProbe = potentiallyNewActiveProbe;
                // The zodiac sink is optional and is null until SetZodiacStatusSink is called.
                if (_zodiacDeviceStatusSink != null)
                {
                    _zodiacDeviceStatusSink.ActiveProbeChanged(_activeProbe);
                }
            }
        }

        /// <summary>
        /// Called when control changes
        /// </summary>
        internal void ControllableChanged()
        {
            if (_zodiacDeviceStatusSink != null)
            {
                _zodiacDeviceStatusSink.ControllableChanged(Controllable);
            }
        }

        /// <summary>
        /// Called from the control window when there are changes to the hardware info inputs that require the HW Info IsStale flag to be set to true.
        /// </summary>
        internal void HardwareInfoChanged()
        {
            if (ImmittanceStatusSink != null)
            {
                // Rebuilt only when a status sink exists; otherwise the cached info stays as it
                // was until first read.
                _hardwareInfo = GetHardwareInfo(_viewModel);
                ImmittanceStatusSink.HardwareInfoChanged(this.HardwareInfo);
            }
        }

        /// <summary>
        /// Gets the active probe tone
        /// </summary>
        /// <returns>The currently used probetone</returns>
        public int ActiveProbeToneFrequency
        {
            get { return 226; }
        }

        /// <summary>
        /// Gets or sets the active probe
        /// </summary>
        public ProbeType ActiveProbe
        {
            get { return _activeProbe; }
            set
            {
                if (value == _activeProbe)
                {
                    return; // No-op.
                }
                // This setter updates the view model but does not notify the zodiac sink, unlike
                // ActiveProbeChanged.
                _activeProbe = value;
                switch(_activeProbe)
                {
                    case ProbeType.None:
                        _viewModel.ScreenerProbeActive = false;
                        _viewModel.DiagnosticProbeActive = false;
                        break;
                    case ProbeType.DiagnosticProbe:
                        _viewModel.ScreenerProbeActive = false;
                        _viewModel.DiagnosticProbeActive = true;
                        break;
                    case ProbeType.ScreenerProbe:
                        _viewModel.ScreenerProbeActive = true;
                        _viewModel.DiagnosticProbeActive = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ZodiacDemoDevice()
        {
            if (!_disposed)
            {
                // Dispose from the finalizer touches the window; on the finalizer thread
                // CloseWindow reschedules the close onto the dispatcher.
                this.Dispose();
            }
        }

        /// <summary>
        /// Dispose of the demo device and close the control window
        /// </summary>
        public void Dispose()
        {
            try
            {
                CloseControlWindow();
            }
            finally
            {
                // The flag is set even if closing throws, so the finalizer does not retry.
                _disposed = true;
            }
        }

        /// <summary>
        /// Set Zodiac specific status sink
        /// </summary>
        /// <param name="zodiacDeviceStatusSink">The Zodiac status sink</param>
        public void SetZodiacStatusSink(IZodiacDeviceStatusSink zodiacDeviceStatusSink)
        {
            _zodiacDeviceStatusSink = zodiacDeviceStatusSink;
        }

        /// <summary>
        /// The hardware info of the demo device
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override HardwareInfo HardwareInfo
        {
            get
            {
                // Built lazily on first read and then cached; later changes come only through
                // HardwareInfoChanged.
                if (_hardwareInfo == null)
                {
                    _hardwareInfo = GetHardwareInfo(_viewModel);
                }
                return _hardwareInfo;
            }
        }
        
        private HardwareInfo GetHardwareInfo(ControlViewModel viewModel)
        {
            Probe screener = (viewModel.ScreenerProbeAvailable ? 
                new Probe(ProbeType.ScreenerProbe, "123", null) : 
                null);
            if (screener != null)
            {
                // Dates are relative to now so the calibrations always look a fixed age, e.g. 30
                // and 58 days for the screener.
                screener.AdmittanceCalibrationDate = DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0));
                screener.CalibrationDate = DateTime.Now.Subtract(new TimeSpan(58, 0, 0, 0));
                screener.CalibrationStandard = CalibrationStandard.Unknown;
                screener.CalibrationId = "ASK";
            }

            // The contra phone is created first because the diagnostic probe takes it in its
            // constructor; it is attached only if the diagnostic probe is available too.
            ContraPhone contraPhone =(viewModel.DiagnosticContraProbeAvailable ? 
                new ContraPhone("456", new DateTime(2015, 1, 20), ContraPhoneType.Unknown) : 
                null);
            if (contraPhone != null)
            {
                contraPhone.CalibrationStandard = CalibrationStandard.Unknown;
                contraPhone.CalibrationId = "NIK";
                contraPhone.CalibrationDate = DateTime.Now.AddDays(-200);
            }

            
            Probe diagnostic = (viewModel.DiagnosticProbeAvailable ? 
                new Probe(ProbeType.DiagnosticProbe, "234", contraPhone) : 
                null);
            if (diagnostic != null)
            {
                diagnostic.AdmittanceCalibrationDate = DateTime.Now.Subtract(new TimeSpan(38, 0, 0, 0));
                diagnostic.CalibrationDate = DateTime.Now.Subtract(new TimeSpan(53, 0, 0, 0));
                diagnostic.CalibrationStandard = CalibrationStandard.Unknown;
                diagnostic.CalibrationId = "UWE";
            }

            // Relative date of 999 days, 1 h, 1 min, 1 s before now.
            HardwareInfo hwinfo = new HardwareInfo(screener, diagnostic, _capabilities, (Version)null, DateTime.Now.Subtract(new TimeSpan(999, 1, 1, 1)), "","",0);
            hwinfo.PressureCalibrationDate = DateTime.Now.AddDays(-100);
            return hwinfo;
        }


        /// <summary>
        /// Called when a sequence step has been completed, demo devices pause until
        /// they get this signal 
        /// </summary>
        protected internal override void SequenceStepCompleted()
        {
            // The sequence worker waits between steps until this signal arrives.
            _sequenceWorker.SignalCompletion();
        }

        /// <summary>
        /// Start the sequence
        /// </summary>
        /// <param name="deviceSettings">A list of settings that define the sequence</param>
        /// <param name="probetoneFrequency">The probetone frequency</param>
        /// <param name="isSequence">True if a sequence, false for screening</param>
        /// <param name="isScreening">True if a screening, false for other sequence</param>
        public void StartSequence(IList<IDeviceSettings> deviceSettings, int probetoneFrequency, bool isSequence, bool isScreening)
        {
            // Probe tone and screening flag are not passed on to the worker.
            _sequenceWorker.Start(deviceSettings, isSequence);
        }

        /// <summary>
        /// Stop the sequence
        /// </summary>
        public void StopSequence()
        {
            _sequenceWorker.Stop();
        }

        /// <summary>
        /// Set the sequence data sink
        /// </summary>
        /// <param name="sink">The data sink</param>
        public void SetSequenceDataSink(ISequenceDataSink sink)
        {
            _sequenceWorker.SetSequenceDataSink(sink);
        }

        /// <summary>
        /// Indicates whether this is the primary device
        /// </summary>
        public bool Controllable
        {
            get { return _viewModel.Controllable; }
        }

        /// <summary>
        /// Request control of the device
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void RequestControl()
        {
            _viewModel.Controllable = true;
        }

        #region ITympDevice Implementation

        /// <summary>
        /// Gets the curves and tymp results from the Zodiac and updates the patient controller
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void GetAllData()
        {
            if (TympDataSink != null)
            {
                // Demo data curves with same date so they combine.
                DateTime dateTest = DateTime.Today;
                List<ITympTest> testResults = new List<ITympTest>();

                // Curve ids are taken from the running counters, so repeated calls produce new ids
                // rather than replacing earlier ones.
                testResults.Add(GenerateTympTest(Ear.RightEar, 226, TympSweepSpeed.Slow, TympMeasurementStopCriteria.StopsAtTympPeakPressure));
                testResults.Add(GenerateTympTest(Ear.RightEar, 226, TympSweepSpeed.Fastest, TympMeasurementStopCriteria.StopsAtFirstReflexPeak));

                // Demo normal data.
                TympDataSink.TympCurvesReceived(testResults, dateTest);

                List<IReflexTest> reflexResults = new List<IReflexTest>();

                reflexResults.Add(GenerateReflexTest(ReflexType.Contralateral, Ear.RightEar, ReflexSignalType.Noise, 85, StimulusOutput.Ipsilateral, new Complex(-0.0235, 0)));

                reflexResults.Add(GenerateReflexTest(ReflexType.Ipsilateral, Ear.RightEar, ReflexSignalType.Tone, 75, StimulusOutput.Ipsilateral, new Complex(-0.0070, 0)));
                reflexResults.Add(GenerateReflexTest(ReflexType.Ipsilateral, Ear.RightEar, ReflexSignalType.Tone, 80, StimulusOutput.Ipsilateral, new Complex(-0.0125, 0)));

                reflexResults.Add(GenerateReflexTest(ReflexType.Ipsilateral, Ear.LeftEar, ReflexSignalType.Tone, 85, StimulusOutput.Ipsilateral, new Complex(-0.0235, 0)));

                reflexResults.Add(GenerateReflexTest(ReflexType.RefLatency, Ear.RightEar, ReflexSignalType.Tone, 95, StimulusOutput.Ipsilateral, new Complex()));
                reflexResults.Add(GenerateReflexTest(ReflexType.FatiguePercentage, Ear.RightEar, ReflexSignalType.Tone, 95, StimulusOutput.Ipsilateral, new Complex()));

                reflexResults.Add(GenerateReflexTest(ReflexType.ReflexThreshold, Ear.LeftEar, ReflexSignalType.Tone, 95, StimulusOutput.Ipsilateral, new Complex()));

                // Demo normal data.
                ReflexDataSink.ReflexCurvesReceived(reflexResults, dateTest);
            }
        }

        /// <summary>
        /// Delete tymp and reflex data
        /// </summary>
        public void DeleteAllData()
        {
        }

        /// <summary>
        /// Update the probe tone frequency and target pressure of the device
        /// </summary>
        /// <param name="probetoneFrequency">The new probetone being used</param>
        /// <param name="pressure">The new pressure being used</param>
        /// <param name="StimulusOutput">Stimulus output</param>
        /// <param name="thresholdSearch">The highest/lowest threshold search setting</param>
        public void UpdateProbetoneFrequencyAndPressure(int probetoneFrequency, double pressure, StimulusOutput StimulusOutput, ThresholdSearch thresholdSearch)
        {
            // Only the pressure is applied; the probe tone, output and threshold arguments are not
            // used.
            SetTargetPressure(pressure);
        }

        /// <summary>
        /// Indicates whether there is tymp and reflex data
        /// </summary>
        /// <returns>True if there is data</returns>
        public bool HasData()
        {
            return false;
        }

        /// <summary>
        /// Updates the patient currently under test
        /// </summary>
        /// <param name="patient">The patient data</param>
        public void UpdatePatient(PatientInfo patient)
        {
            this.Patient = patient;
        }

        /// <summary>
        /// The current patient under test
        /// </summary>
        public PatientInfo Patient { get; set; }
        #endregion

        #region IReflexDevice Implementation

        /// <summary>
        /// Enable Zodiac to test for manual thresholds
        /// </summary>
        /// <param name="simulusOutput">Stimulus output</param>
        /// <param name="force">ForceOfNoise activated</param>
        public void EnableZodiacForManualThreshold(StimulusOutput simulusOutput, bool force)
        {
        }

        /// <summary>
        /// Disable Zodiac manual threshold
        /// </summary>
        public void DisableZodiacForManualThreshold()
        {
        }
        #endregion

        /// <summary>
        /// GenerateTympTest
        /// </summary>
        /// <param name="ear"></param>
        /// <param name="probeToneFrequency"></param>
        /// <param name="tympSweepSpeed"></param>
        /// <param name="stopCriteria"></param>
        /// <returns></returns>
        private ITympTest GenerateTympTest(Ear ear, int probeToneFrequency, TympSweepSpeed tympSweepSpeed, TympMeasurementStopCriteria stopCriteria)
        {
            TympTest result = new TympTest
                                  {
                                      TestId = _tympCurveNumber++,
                                      Ear = Ear.RightEar,
                                      ProbeToneFrequency = probeToneFrequency,
                                      SweepSpeed = tympSweepSpeed,
                                      Included = true
                                  };

            List<AdmittancePressurePoint> points = new List<AdmittancePressurePoint>();

            GenerateTympCurve tympCurve = new GenerateTympCurve(probeToneFrequency, true);
            // Fixed sweep from -400 to 200, descending, with 200 passed as the final argument,
            // independent of the device settings used for live measurements.
            TympCurve curve = tympCurve.GetNewTympCurve(-400, 200, SweepDirection.Descending, stopCriteria, 200);

            for (int i = 0; i < curve.Count; i++)
            {
                TympAdmittancePressurePointInfo p = curve.GetPoint(i);
                points.Add(p.AdmittancePressurePoint);
            }
            result.AddPointsToCurve(points);

            // Determine the tymp type
            TympNormData normData = TympNormData.GetJergerData();
            ValueCalculator valueCalculator = new ValueCalculator(
                normData.LowPressure,
                normData.HighPressure,
                normData.LowAdmittance,
                normData.HighAdmittance,
                probeToneFrequency,
                null);
            // Tymp type is derived from the generated points against the Jerger norm limits, so it
            // follows whatever shape the curve generator produced.
            ResultValues resultValues = valueCalculator.CalculateDerived(points);

            // Fill in the result into the curve
            result.TympTypeUser = resultValues.TympType;
            return result;
        }

        /// <summary>
        /// GenerateReflexTest
        /// </summary>
        /// <param name="reflexType"></param>
        /// <param name="ear"></param>
        /// <param name="signalType"></param>
        /// <param name="stimulusLevel"></param>
        /// <param name="output"></param>
        /// <param name="deflection"></param>
        /// <returns></returns>
        private IReflexTest GenerateReflexTest(ReflexType reflexType, Ear ear, ReflexSignalType signalType, double stimulusLevel, StimulusOutput output, Complex deflection)
        {
            ReflexTest result = new ReflexTest();
            result.ReflexType = reflexType;
            // Only ipsi/contra, latency and threshold get phase times; other types keep whatever
            // ReflexTest defaults to.
            if ( (reflexType == ReflexType.Ipsilateral) || (reflexType == ReflexType.Contralateral))
            {
                result.PreTime = 0.3;
                result.StimTime = 1.3;
                result.PostTime = 0.5;
            }
            else if ((reflexType == ReflexType.RefLatency) || (reflexType == ReflexType.ReflexThreshold))
            {
                result.PreTime = 1;
                result.StimTime = 10;
                result.PostTime = 1;
            }
            result.Ear = ear;
            result.TestId = _reflexCurveNumber++;
            result.ProbeToneFrequency = 226;


            result.StimulusType = signalType;
            result.StimulusLevel = stimulusLevel;
            result.StimulusOutput = output;
            result.ThresholdStatus = ThresholdStatus.None;
            result.Deflection = deflection;

            List<DeflectionTimePoint> points = new List<DeflectionTimePoint>();
            const int n = 128;
            // FatiguePercentage uses a fixed 29.5 s window because its Pre/Stim/Post times are
            // never set here and stay at their defaults; the other types sum their three phases,
            // e.g. 0.3 + 1.3 + 0.5 = 2.1 s for ipsi/contra.
            double measurementTime = result.ReflexType == ReflexType.FatiguePercentage ? 29.5 : result.PreTime + result.StimTime + result.PostTime;
            // Step in whole milliseconds, truncated: 2.1 s over 128 points gives 16 ms, so the
            // curve spans 127 * 16 = 2032 ms, slightly short of the full window. A window under
            // 128 ms would give a step of 0 and every point at t = 0.
            int deltaT = (int)(1000 * measurementTime / n);

            double previousAdmittanceRealPart = 0;
            // A new unseeded Random per test; two tests generated in the same clock tick can share
            // the same noise sequence.
            Random uncert = new Random();
            for(int i = 0; i < n; i++)
            {
                double t = i * deltaT/(1000d);
                
                // Generate some pretty data
                double noise = 0.002 * (uncert.NextDouble() - 0.5); // Add some noise

                GenerateReflexCurves reflexCurve = new GenerateReflexCurves();
                // Each sample feeds on the previous real part, so the curve is built in order and
                // must start from 0 at i = 0.
                previousAdmittanceRealPart = reflexCurve.GetAdmittanceRealPart(result.ReflexType,
                                                                               result.Deflection.Magnitude,
                                                                               previousAdmittanceRealPart,
                                                                               result.PreTime,
                                                                               result.StimTime,
                                                                               t,
                                                                               noise);
                // Convert to absolute admittance, this is what the demo device used to do...
                double admittanceReal = reflexType == ReflexType.FatiguePercentage ? 1 + previousAdmittanceRealPart : 1 - Math.Abs(previousAdmittanceRealPart);
                AdmittanceTimePoint admittancePoint = new AdmittanceTimePoint(t, admittanceReal, 1);
                points.Add(new DeflectionTimePoint(admittancePoint));
                // The noise just added is taken back out of the running value, so noise only
                // perturbs each plotted point and does not build up along the curve.
                previousAdmittanceRealPart -= noise;
            }

            result.AddPointsToCurve(points);

            return result; 
        }

        /// <summary>
        /// The signal set when a sequence step has been completed
        /// </summary>
        internal AutoResetEvent SequenceStepCompletedSignal
        {
            get { return _sequenceWorker.SequenceStepCompletedSignal; }
        }

        /// <summary>
        /// Indicates whether the heart beat has timed out
        /// </summary>
        public bool HeartBeatTimeout { get; set; }

        /// <summary>
        /// Helps the unit test get access to the control window viewmodel
        /// </summary>
        /// <returns></returns>
        internal ControlViewModel GetViewModelForUnitTesting()
        {
            return _viewModel;
        }

        /// <summary>
        /// Not used on ZODIAC.
        /// </summary>
        /// <returns></returns>
        public BitmapSource GetStandaloneScreendump()
        {
            return null;
        }
    
        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="file"></param>
        public void ImportConfiguration(string file)
        {
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="file"></param>
        public void ExportConfiguration(string file)
        {
        }

    }
  
}
