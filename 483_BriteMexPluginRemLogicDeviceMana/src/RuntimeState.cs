using System;
using System.Collections.Generic;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Types;
using EarStates = BriteMex.Plugin.EarStates;
using ConnectionStates = BriteMex.Plugin.ConnectionStates;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
  /// <summary>
  /// State of the REM plugin that is not saved between runs: the current test modality, the
  /// measurement ear, the measurement device and the connection states of the two devices
  /// (Free-Fit for real-ear measurements, HIT-Box for coupler measurements).
  /// </summary>
  public class RuntimeState : IDisposable
  {
    private readonly Configuration configuration;
    private readonly PlatformUpdateMeasurementEar platformUpdateMeasurementEar;

    private TestModality currentTestModality;
    private EarStates measurementEarSelection;
    private Dictionary<TestModality, EarStates> viewEarSelection = new Dictionary<TestModality, EarStates>();
    private EarStates monoProbe;
    private MeasurementDevice currentMeasurementDevice;
    private List<EarStates> validEarStates;
    private ConnectionState connectionStateFreeFit = ConnectionState.Disconnected;
    private ConnectionState connectionStateHitBox = ConnectionState.Disconnected;
    private ConnectionStates controlPanelConnectionState;
    private RecordMode recordMode;
    private RunningMode runningMode;
    private bool onTopMode;

    /// <summary>
    /// The handlers given here are the service interface's own: the host's test modality and
    /// connection state callbacks, and the callback that shows the new measurement ear on the
    /// platform. The measurement device and the valid ears follow the configuration's fitting
    /// mode (a coupler fitting measures on the HIT-Box, every other one in the real ear with
    /// Free-Fit); the first valid ear is selected.
    /// </summary>
    public RuntimeState(Configuration configuration, Storage storage, TestModalityEventHandler testModalityChanged,
      RemConnectionStateEventHandler connectionStateChanged, PlatformUpdateMeasurementEar platformUpdateMeasurementEar)
    {
      this.configuration = configuration;
      this.platformUpdateMeasurementEar = platformUpdateMeasurementEar;
      if (testModalityChanged != null)
        this.testModalityChanged += testModalityChanged;
      if (connectionStateChanged != null)
        this.DeviceConnectionStateChanged += connectionStateChanged;

      this.currentMeasurementDevice = MeasurementDeviceOfConfiguration();
      this.validEarStates = ValidEarStatesOf(this.currentMeasurementDevice);
      this.measurementEarSelection = this.validEarStates[0];
      this.configuration.RefreshEarState += new EventHandler(configuration_RefreshEarState);
    }

    #region Events

    /// <summary>
    /// Raised when the current test modality changes.
    /// </summary>
    public event TestModalityEventHandler testModalityChanged;

    /// <summary>
    /// Raised when the connection state of a measurement device changes, with that device.
    /// </summary>
    public event RemConnectionStateEventHandler DeviceConnectionStateChanged;

    /// <summary>
    /// Raised when the measurement ear changes, with the new and the old ear.
    /// </summary>
    public event MeasurementEarSelectionChanged measurementEarSelectionChanged;

    /// <summary>
    /// Raised when the viewed ear of a test modality changes, with the modality, the new and the
    /// old ear.
    /// </summary>
    public event ViewEarSelectionChanged viewEarSelectionChanged;

    /// <summary>
    /// Asks the listeners whether the viewed ear has to be overwritten before a change of view.
    /// </summary>
    public event ViewEarChangeRequested viewEarChangeRequested;

    /// <summary>
    /// Raised when the host's control panel connection state changes.
    /// </summary>
    public event ConnectionStatesEventHandler ControlPanelConnectionStateChanged;

    /// <summary>
    /// Raised when the set of valid measurement ears changes.
    /// </summary>
    public event EventHandler ValidEarSelectionChanged;

    /// <summary>
    /// Raised when the current measurement device changes.
    /// </summary>
    public event EventHandler<EventArgs<MeasurementDevice>> CurrentMeasurementDeviceChanged;

    #endregion

    #region Properties

    public TestModality CurrentTestModality
    {
      get { return this.currentTestModality; }
      set
      {
        // Raised only on an actual change. Setting the same modality again is silent.
        bool changed = (this.currentTestModality != value);
        this.currentTestModality = value;
        if (changed && this.testModalityChanged != null)
        {
          this.testModalityChanged(this, new TestModalityEventArgs(value));
        }
      }
    }

    /// <summary>
    /// The ear (or both ears: Binaural) that is measured. Set it through SelectMeasurementEar.
    /// </summary>
    public EarStates MeasurementEarSelection
    {
      get { return this.measurementEarSelection; }
    }

    /// <summary>
    /// The ear (or ears) the view of the current test modality shows. Each modality keeps its own;
    /// one never set reads Undefined.
    /// </summary>
    public EarStates ViewEarSelection
    {
      get
      {
        EarStates ear;
        this.viewEarSelection.TryGetValue(this.currentTestModality, out ear);
        return ear;
      }
      set
      {
        EarStates oldValue = this.ViewEarSelection;
        this.viewEarSelection[this.currentTestModality] = value;
        if (oldValue != value && this.viewEarSelectionChanged != null)
        {
          this.viewEarSelectionChanged(this.currentTestModality, value, oldValue);
        }
      }
    }

    /// <summary>
    /// The ears that can be measured with the current measurement device, one entry each.
    /// </summary>
    public IEnumerable<EarStates> ValidEarStates
    {
      get { return this.validEarStates; }
    }

    /// <summary>
    /// The device measurements are made with: the HIT-Box in a coupler fitting, else Free-Fit.
    /// </summary>
    public MeasurementDevice CurrentMeasurementDevice
    {
      get { return this.currentMeasurementDevice; }
    }

    /// <summary>
    /// The single probe that measures both ears (RECD with one RECD probe), or Undefined.
    /// </summary>
    public EarStates MonoProbe
    {
      get { return this.monoProbe; }
      set { this.monoProbe = value; }
    }

    public ConnectionState ConnectionStateFreeFit
    {
      get { return this.connectionStateFreeFit; }
      set
      {
        bool changed = (this.connectionStateFreeFit != value);
        this.connectionStateFreeFit = value;
        if (changed && this.DeviceConnectionStateChanged != null)
        {
          this.DeviceConnectionStateChanged(MeasurementDevice.FreeFit, value);
        }
      }
    }

    public ConnectionState ConnectionStateHitBox
    {
      get { return this.connectionStateHitBox; }
      set
      {
        bool changed = (this.connectionStateHitBox != value);
        this.connectionStateHitBox = value;
        if (changed && this.DeviceConnectionStateChanged != null)
        {
          this.DeviceConnectionStateChanged(MeasurementDevice.HitBox, value);
        }
      }
    }

    /// <summary>
    /// The connection state of the current measurement device.
    /// </summary>
    public ConnectionState DeviceConnectionState
    {
      get
      {
        return this.currentMeasurementDevice == MeasurementDevice.HitBox ? this.connectionStateHitBox : this.connectionStateFreeFit;
      }
    }

    /// <summary>
    /// The connection state the host's control panel reports.
    /// </summary>
    public ConnectionStates ControlPanelConnectionState
    {
      get { return this.controlPanelConnectionState; }
      set
      {
        bool changed = (this.controlPanelConnectionState != value);
        this.controlPanelConnectionState = value;
        if (changed && this.ControlPanelConnectionStateChanged != null)
        {
          this.ControlPanelConnectionStateChanged(this, new ConnectionStatesEventArgs(value));
        }
      }
    }

    public RecordMode RecordMode
    {
      get { return this.recordMode; }
      set { this.recordMode = value; }
    }

    public RunningMode RunningMode
    {
      get { return this.runningMode; }
      set { this.runningMode = value; }
    }

    public bool OnTopMode
    {
      get { return this.onTopMode; }
      set { this.onTopMode = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Selects the measurement ear. An ear the current device does not offer falls back to the
    /// first valid ear. A change is told to the views; the platform is told of the ear on every
    /// call.
    /// </summary>
    public void SelectMeasurementEar(EarStates ear)
    {
      if (!this.validEarStates.Contains(ear))
        ear = this.validEarStates[0];
      EarStates oldValue = this.measurementEarSelection;
      this.measurementEarSelection = ear;
      if (oldValue != ear && this.measurementEarSelectionChanged != null)
      {
        this.measurementEarSelectionChanged(ear, oldValue);
      }
      if (this.platformUpdateMeasurementEar != null)
      {
        this.platformUpdateMeasurementEar();
      }
    }

    /// <summary>
    /// Sends the connection state of the current measurement device, e.g. after the device was
    /// switched.
    /// </summary>
    public void SendConnectionStateChangedEvent()
    {
      if (this.DeviceConnectionStateChanged != null)
      {
        this.DeviceConnectionStateChanged(this.currentMeasurementDevice, this.DeviceConnectionState);
      }
    }

    public void Dispose()
    {
      this.configuration.RefreshEarState -= new EventHandler(configuration_RefreshEarState);
    }

    #endregion

    #region Private

    private MeasurementDevice MeasurementDeviceOfConfiguration()
    {
      return this.configuration.RemMeasurementSettings.FittingDetails.FittingMode == FittingMode.Coupler
        ? MeasurementDevice.HitBox
        : MeasurementDevice.FreeFit;
    }

    /// <summary>
    /// Free-Fit has a probe for each ear, so it also measures both ears at once; the HIT-Box
    /// measures one coupler at a time.
    /// </summary>
    private static List<EarStates> ValidEarStatesOf(MeasurementDevice measurementDevice)
    {
      List<EarStates> earStates = new List<EarStates> { EarStates.Left, EarStates.Right };
      if (measurementDevice != MeasurementDevice.HitBox)
        earStates.Add(EarStates.Binaural);
      return earStates;
    }

    /// <summary>
    /// The fitting mode changed: the device and the valid ears follow it. A measurement ear the
    /// new device does not offer falls back to the first valid ear.
    /// </summary>
    private void configuration_RefreshEarState(object sender, EventArgs e)
    {
      MeasurementDevice measurementDevice = MeasurementDeviceOfConfiguration();
      if (measurementDevice == this.currentMeasurementDevice)
        return;

      this.currentMeasurementDevice = measurementDevice;
      this.validEarStates = ValidEarStatesOf(measurementDevice);
      if (this.CurrentMeasurementDeviceChanged != null)
      {
        this.CurrentMeasurementDeviceChanged(this, new EventArgs<MeasurementDevice>(measurementDevice));
      }
      if (!this.validEarStates.Contains(this.measurementEarSelection))
      {
        SelectMeasurementEar(this.validEarStates[0]);
      }
      if (this.ValidEarSelectionChanged != null)
      {
        this.ValidEarSelectionChanged(this, EventArgs.Empty);
      }
    }

    #endregion
  }

  /// <summary>A listener answers whether the viewed ear has to be overwritten before the change of view.</summary>
  public delegate bool ViewEarChangeRequested(EarStates viewEar, bool viewChangeRequested);
}
