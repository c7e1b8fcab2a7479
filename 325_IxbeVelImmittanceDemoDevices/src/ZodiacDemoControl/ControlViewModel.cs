/*
 * Backs a demo control panel that drives a ZodiacDemoDevice by hand. Buttons pick the active
 * probe, switch the ear, start a measurement or set a probe status, and toggles connect the device
 * or change which probes exist. Property state lives in the ViewModelBase GetValue/SetValue store.
 * Most setters push each change straight to the device through a callback such as
 * ActiveProbeChanged or HardwareInfoChanged. The screener and diagnostic probes are kept mutually
 * exclusive: activating one clears the other, and making a probe unavailable deactivates it.
 * Initialize sets the ear, controllability and probe layout after construction.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;


namespace IxbeVel.Immittance.DemoDevices.ZodiacDemoControl
{
    [ExcludeFromCodeCoverage]
    public sealed class ControlViewModel : ViewModelBase
    {
        private readonly ZodiacDemoDevice _device;

        /// <summary>
        /// Only DiagnosticContraProbeInsert reads and writes this. Unlike the other state, it sits
        /// outside the GetValue/SetValue store.
        /// </summary>
        private ContraPhoneType _diagnosticContraProbeType;

        /// <summary>
        /// _device must be assigned before Connected is set, because the Connected setter calls
        /// into it. The value copied is the device's own IsConnected, so neither Connect nor
        /// Disconnect runs here.
        /// </summary>
        public ControlViewModel(ZodiacDemoDevice device)
        {
            EarCommandScreener = new DelegateCommand(EarCommandScreenerExecute);
            EarCommandDiagnostic = new DelegateCommand(EarCommandDiagnosticExecute);
            StartMeasurementCommandDiagnostic = new DelegateCommand(StartMeasurementCommandDiagnosticExecute);
            StartMeasurementCommandScreener = new DelegateCommand(StartMeasurementCommandScreenerExecute);
            SetProbeStatusCommand = new DelegateCommand<ProbeStatus>(SetProbeStatusCommandExecute);
            _device = device;
            Connected = device.IsConnected;
        }
        /// <summary>
        /// Picks the probe layout from the device's Segment string. "Quick Check" gives only the
        /// screener, and "Diagnostic" gives only the diagnostic probe plus contra. Any other value
        /// makes both available, with the diagnostic probe active. Each setter reports to the
        /// device as it goes, so one call can produce several HardwareInfoChanged and
        /// ActiveProbeChanged calls.
        /// </summary>
        public void Initialize(Ear ear)
        {
            SelectedEar = ear;
            Controllable = true;

            if (_device.Segment == "Quick Check")
            {
                // The order barely matters in this branch. ScreenerProbeActive = true would clear
                // the diagnostic flag anyway, and DiagnosticProbeAvailable = false clears it
                // again.
                DiagnosticProbeActive = false;
                ScreenerProbeAvailable = true;
                ScreenerProbeActive = true;
                DiagnosticProbeAvailable = false;
                DiagnosticContraProbeAvailable = false;
                IsDiagnosticProbeDevice = false;
            }
            else if (_device.Segment == "Diagnostic")
            {
                // Setting this true also clears ScreenerProbeActive, so ScreenerProbeAvailable =
                // false below finds it already inactive.
                DiagnosticProbeActive = true;
                ScreenerProbeAvailable = false;
                DiagnosticProbeAvailable = true;
                DiagnosticContraProbeAvailable = true;
                IsDiagnosticProbeDevice = true;
            }
            else
            {
                // In this branch ScreenerProbeActive is cleared only as a side effect of
                // activating the diagnostic probe.
                DiagnosticProbeActive = true;
                ScreenerProbeAvailable = true;
                DiagnosticProbeAvailable = true;
                DiagnosticContraProbeAvailable = true;
                IsDiagnosticProbeDevice = true;
            }
            // Only stored for the view; it is not forwarded to the device, unlike
            // SetProbeStatusCommand.
            MyProbeStatus = ProbeStatus.OK;
            
        }

        public DelegateCommand EarCommandScreener { get { return GetValue<DelegateCommand>("EarCommandScreener"); } private set { SetValue("EarCommandScreener", value); } }
        /// <summary>
        /// The first press on an inactive probe only makes it active. The ear toggles only when
        /// this probe is already the active one.
        /// </summary>
        private void EarCommandScreenerExecute()
        {
            if (ScreenerProbeActive)
                ToggleEar();
            else
                ScreenerProbeActive = true;
        }

        public DelegateCommand EarCommandDiagnostic { get { return GetValue<DelegateCommand>("EarCommandDiagnostic"); } private set { SetValue("EarCommandDiagnostic", value); } }
        private void EarCommandDiagnosticExecute()
        {
            if (DiagnosticProbeActive)
                ToggleEar();
            else
                DiagnosticProbeActive = true;
        }

        /// <summary>
        /// SelectedEar is not changed here; the ear switch is handed to the device.
        /// </summary>
        private void ToggleEar()
        {
            _device.EarChanged();
        }

        public DelegateCommand StartMeasurementCommandDiagnostic { get { return GetValue<DelegateCommand>("StartMeasurementCommandDiagnostic"); } private set { SetValue("StartMeasurementCommandDiagnostic", value); } }

        private void StartMeasurementCommandDiagnosticExecute()
        {
            if (DiagnosticProbeActive)
                StartMeasurement();
            else
                DiagnosticProbeActive = true;
        }

        public DelegateCommand StartMeasurementCommandScreener { get { return GetValue<DelegateCommand>("StartMeasurementCommandScreener"); } private set { SetValue("StartMeasurementCommandScreener", value); } }        
        /// <summary>
        /// Like the diagnostic button, an inactive screener probe is activated first and no
        /// measurement starts.
        /// </summary>
        private void StartMeasurementCommandScreenerExecute()
        {
            if (ScreenerProbeActive)
                StartMeasurement();
            else
                ScreenerProbeActive = true;
        }

        private void StartMeasurement()
        {
            _device.StartRequested();
        }


        public DelegateCommand<ProbeStatus> SetProbeStatusCommand { get { return GetValue<DelegateCommand<ProbeStatus>>("SetProbeStatusCommand"); } private set { SetValue("SetProbeStatusCommand", value); } }
        /// <summary>
        /// Forwards the chosen status to the device without updating MyProbeStatus.
        /// </summary>
        private void SetProbeStatusCommandExecute(ProbeStatus status)
        {
            _device.SetProbeStatus(status);
        }

        public Ear SelectedEar { get { return GetValue<Ear>("SelectedEar"); } internal set { SetValue("SelectedEar", value); } }

        public bool ScreenerProbeActive
        {
            get { return GetValue<bool>("ScreenerProbeActive"); }
            set
            {
                // This equality check ends the mutual recursion with DiagnosticProbeActive, since
                // setting the other flag to false never sets this one again.
                if (value == ScreenerProbeActive)
                    return;

                SetValue("ScreenerProbeActive", value);
                if (value)
                    DiagnosticProbeActive = false;
                // Trace when the diagnostic probe was active: the nested setter already reported
                // (true, false), and this line reports (true, false) again, so the device gets the
                // final state twice.
                _device.ActiveProbeChanged(ScreenerProbeActive,DiagnosticProbeActive);
            }
        }

        public bool Controllable
        {
            get { return GetValue<bool>("Controllable"); }
            set
            {
                // There is no equality check, so every assignment calls ControllableChanged, even
                // one with the same value.
                SetValue("Controllable", value);
                _device.ControllableChanged();
            }
        }


        public bool DiagnosticProbeActive
        {
            get { return GetValue<bool>("DiagnosticProbeActive"); }
            set
            {
                if (value == DiagnosticProbeActive)
                    return;
                SetValue("DiagnosticProbeActive", value);
                if (value)
                    ScreenerProbeActive = false;
                _device.ActiveProbeChanged(ScreenerProbeActive,DiagnosticProbeActive);
            }
        }


        public bool ScreenerProbeAvailable
        {
            get { return GetValue<bool>("ScreenerProbeAvailable"); }
            set
            {
                // The old value is read first so that HardwareInfoChanged fires only on a real
                // change. Deactivation below runs on every false assignment and is a no-op if the
                // probe is already inactive.
                var oldValue = ScreenerProbeAvailable;
                SetValue("ScreenerProbeAvailable", value);
                if (!value)
                    ScreenerProbeActive = false;
                if (oldValue != value)
                    _device.HardwareInfoChanged();
            }
        }

        public bool DiagnosticContraProbeAvailable
        {
            get { return GetValue<bool>("DiagnosticContraProbeAvailable"); }
            set
            {
                // Unlike the two Available setters, this one and IsDiagnosticProbeDevice notify
                // the device on every assignment, changed or not.
                SetValue("DiagnosticContraProbeAvailable", value);
                _device.HardwareInfoChanged();
            }
        }

        public bool DiagnosticContraProbeInsert
        {
            get { return _diagnosticContraProbeType == ContraPhoneType.Insert; }
            set
            {
                // False maps to Arm and true maps to Insert, so the getter reads back true only
                // for Insert.
                _diagnosticContraProbeType = value ? ContraPhoneType.Insert : ContraPhoneType.Arm;
                _device.HardwareInfoChanged();
            }
        }

        public bool DiagnosticProbeAvailable
        {
            get { return GetValue<bool>("DiagnosticProbeAvailable"); }
            set
            {
                var oldValue = DiagnosticProbeAvailable;
                SetValue("DiagnosticProbeAvailable", value);
                if (!value)
                    DiagnosticProbeActive = false;
                if (oldValue != value)
                    _device.HardwareInfoChanged();
            }
        }

        public bool Connected
        {
            get
            {
                return GetValue<bool>("Connected");
            }
            set
            {
                SetValue("Connected", value);
                // The device is driven only when the requested state differs from its real
                // IsConnected. Repeating a value therefore neither reconnects nor disconnects.
                if (value && !_device.IsConnected)
                    _device.Connect();
                else if (!value && _device.IsConnected)
                    _device.Disconnect();
            }
        }

       public ProbeStatus MyProbeStatus
        {
            get { return GetValue<ProbeStatus>("MyProbeStatus"); }
            set { SetValue("MyProbeStatus", value); }
        }

        public bool IsDiagnosticProbeDevice
        {
            get { return GetValue<bool>("IsDiagnosticProbeDevice"); }
            set
            {
                SetValue("IsDiagnosticProbeDevice", value);
                _device.HardwareInfoChanged();
            }
        }
    }
}
