/*
 * Base component for the audiogram test modalities. It adds itself to the plugin container under
 * its modality name, then finds the process, service and configuration components in that
 * container by name and caches them. Key presses are first offered to subscribers. KeyDown then
 * passes them to a KeyDownHandler, and KeyUp switches stimulus or masking channels off, finishes
 * stored points and releases the simulated responder. Key flags live in a KeyUpDownState, which
 * every update replaces with a rebuilt copy. While a channel is on, a timer polls the physical
 * Space and Menu keys, because held keys give repeated KeyDowns and unreliable KeyUps.
 */
namespace BriteMex.Plugin.Aud
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing.Design;
  using System.Runtime.InteropServices;
  using System.Runtime.Remoting;
  using System.Windows.Forms;
  using BriteMex.Data.Audiogram.AudCommon;
  using BriteMex.LowLevelUtility;
  using BriteMex.Plugin.Aud.Data;
  using BriteMex.Plugin.Aud.Logic;
  using BriteMex.Plugin.Aud.UI;
  using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;

  [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<TestModalityBase, Component>))]
  public abstract class TestModalityBase : Component,
                                           IAudTestModality, ITestModality, ITestModalityUI, IPrintable, IConfigurable,
                                           IViewOptions, BriteMex.Plugin.IMeasurementSettings, IKeyEvents, IHasKeyUpDownState
  {
    /// <summary>
    /// Name of the container component that the Process property looks up.
    /// </summary>
    private readonly string _processName;
    private IProcess        _process;
    private AudService      _service;
    private IConfiguration  _config;

    /// <summary>
    /// AddToMyContainer must run before Process is read, because Process resolves through
    /// this.Container. The constructor throws if no component with that name implements IProcess.
    /// </summary>
    protected TestModalityBase(string processName)
      : base()
    {
      this._processName = processName;

      bool isOldenburgTestModality = processName == "OldenburgProcess";
      // TestModality is read here, during base construction, so an override must not depend on
      // fields of the derived class.
      string tmType            = EnumUtil.Tm2String(this.TestModality, isOldenburgTestModality);
      AudPlugin.AddToMyContainer(this, tmType);
      if (this.Process==null)
      {
        throw new NullReferenceException("TestModalityBase constructor says: Process is null.");
      }
      this.Process.AudTmUiCommand                += Process_AudTmUiCommand;
      // The timer is created last, and its tick callback polls the key states.
      this._interrupterKeysTimer = new KeyUpDownTimer(this.interrupterKeysTimer_Tick);
    }

    /// <summary>
    /// Every AudTmUiCommand sets the sending process's IsTestRunning to the plugin's forbid
    /// decision. The sender is cast to ProcessBase, so it must be one.
    /// </summary>
    private void Process_AudTmUiCommand(object sender, EventArgs e)
    {
      ((ProcessBase)sender).IsTestRunning = AudPlugin.ShouldSuspiciousCommandsBeForbidden();
    }

    /// <summary>
    /// Cached references are dropped and the timer is disposed only when disposing. The null check
    /// on the timer lets Dispose run more than once.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this._process = null;
        this._service = null;
        if (this._interrupterKeysTimer != null)
        {
          this._interrupterKeysTimer.Dispose();
          this._interrupterKeysTimer = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Resolved lazily by name. A missing or non-IProcess component yields null, and null is not
    /// cached, so the lookup repeats on the next read.
    /// </summary>
    internal IProcess Process
    {
      [DebuggerStepThrough]
      get
      {
        if (this._process != null)
        {
          return this._process;
        }

        var component = this.Container.Components[this._processName];
        this._process = component as IProcess;
        return this._process;
      }
    }

    /// <summary>
    /// Same lazy pattern, using the component named "Services".
    /// </summary>
    protected AudService Service
    {
      get
      {
        if (this._service != null)
        {
          return this._service;
        }
        return this._service = this.Container.Components["Services"] as AudService;
      }
    }

    /// <summary>
    /// Same lazy pattern, using the component named "Configuration".
    /// </summary>
    protected IConfiguration Config
    {
      get
      {
        if (this._config != null)
        {
          return this._config;
        }
        return this._config = this.Container.Components["Configuration"] as IConfiguration;
      }
    }

    /// <summary>
    /// Passes straight through to the service, so reading or setting it resolves Service first.
    /// </summary>
    public EarStates EarState
    {
      get
      {
        return this.Service.Ear;
      }
      set
      {
        this.Service.Ear = value;
      }
    }

    public virtual bool Active
    {
      get;
      set;
    }

    public abstract object ViewOptions
    {
      get;
      set;
    }

    public abstract object MeasurementSettings
    {
      get;
      set;
    }

    /// <summary>
    /// Always the combination of Connected and CommunicationLost.
    /// </summary>
    public ConnectionStates ValidConnectionStates
    {
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "resources coming from C++ code must not be disposed in c# code.")]
      get
      {
        return ConnectionStates.CommunicationLost |
                ConnectionStates.Connected
                ;
      }
    }

    /// <summary>
    /// Checks run in order. A missing configuration, missing capabilities or an uncontrollable
    /// device gives BothEars. A null _service gives Off; this reads the field, so it stays Off
    /// until something has read Service. With no settings or no MeasCond, the result is also Off.
    /// </summary>
    public virtual EarStates ValidEarStates
    {
      get
      {
        IMeasurementSettings settings = null;
        if (this.Config == null || this.Config.RuntimeState.DeviceCapabilities == null || !this.Config.RuntimeState.DeviceCapabilities.CanBeControlled)
        {
          return BriteMex.Plugin.EarStates.BothEars;
        }
        if (this._service==null)
        {
          return BriteMex.Plugin.EarStates.Off;
        }
        // Settings are fetched only when the audiometer is connected. Otherwise settings stays
        // null and the getter returns Off.
        if (this._service.Audiometer.Connected)
        {
          this._service.Audiometer.GetMeasurementSettings(out settings);
        }
        if (settings==null || settings.MeasCond==null)
        {
          return BriteMex.Plugin.EarStates.Off;
        }
        // MeasCondHelper derives the allowed ears from the settings and the manual-entry flag.
        return MeasCondHelper.GetValidEarStates(settings, this._service.Audiometer.ManualEntry);
      }
    }

    public virtual bool IsControlPanelSupported
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The default answer is No; subclasses may override it.
    /// </summary>
    public virtual YesNo AnswerQuestion(Question question)
    {
      return YesNo.No;
    }

    /// <summary>
    /// Start state has all flags false, EmptyPoint and StoreTime int.MinValue. KeyUp resets to the
    /// same point status and time.
    /// </summary>
    private KeyUpDownState _state = new KeyUpDownState(false, false, false, false, false, TPointStatus.EmptyPoint, int.MinValue);

    /// <summary>
    /// Each updater builds a new KeyUpDownState from the previous one with a single value changed.
    /// </summary>
    public void UpdateState(TPointStatus status)
    {
      this._state = new KeyUpDownState(status, this._state);
    }

    public void UpdateState(int storeTime)
    {
      this._state = new KeyUpDownState(storeTime, this._state);
    }

    /// <summary>
    /// This bool overload sets AltGrDown; the other bool updaters use their own method names.
    /// </summary>
    public void UpdateState(bool altGrDown)
    {
      this._state = new KeyUpDownState(altGrDown, this._state, IdAltGrDown.Dummy);
    }

    /// <summary>
    /// IdChannelAltGrOn.Dummy only selects the matching KeyUpDownState constructor, since a bare
    /// bool would be ambiguous. The following updaters use the same pattern.
    /// </summary>
    public void UpdateChannelAltGrOn(bool channelAltGrOn)
    {
      this._state = new KeyUpDownState(channelAltGrOn, this._state, IdChannelAltGrOn.Dummy);
    }

    public void UpdateChannelSpaceOn(bool channelSpaceOn)
    {
      this._state = new KeyUpDownState(channelSpaceOn, this._state, IdChannelSpaceOn.Dummy);
    }

    public void UpdateDataWasStored(bool dataWasStored)
    {
      this._state = new KeyUpDownState(dataWasStored, this._state, IdDataWasStored.Dummy);
    }

    public void UpdateResponderOn(bool responderOn)
    {
      this._state = new KeyUpDownState(responderOn, this._state, IdResponderOn.Dummy);
    }

    public TPointStatus StorePointStatus
    {
      get
      {
        return this._state.StorePointStatus;
      }
    }

    public int StoreTime
    {
      get
      {
        return this._state.StoreTime;
      }
    }

    public bool AltGrDown
    {
      get
      {
        return this._state.AltGrDown;
      }
    }

    public bool ChannelSpaceOn
    {
      get
      {
        return this._state.ChannelSpaceOn;
      }
    }

    public bool ChannelAltGrOn
    {
      get
      {
        return this._state.ChannelAltGrOn;
      }
    }

    public bool DataWasStored
    {
      get
      {
        return this._state.DataWasStored;
      }
    }

    public bool ResponderOn
    {
      get
      {
        return this._state.ResponderOn;
      }
    }

    // GetAsyncKeyState is used to detect key presses when Imp4 events are not available by the kernel
    [DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
    static extern short GetAsyncKeyState(System.Windows.Forms.Keys vKey);
    private KeyUpDownTimer _interrupterKeysTimer;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "IKeyEvents")]
    public event Action<ExtKeyEventArgs> KeyDownEvent;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "IKeyEvents")]
    public event Action<ExtKeyEventArgs> KeyUpEvent;

    /// <summary>
    /// If a subscriber sets Handled, default handling is skipped. Otherwise a new KeyDownHandler is
    /// built for each press, given the shared interrupter timer and this instance.
    /// </summary>
    public void KeyDown(ref ExtKeyEventArgs e)
    {
      if (this.KeyDownEvent != null)
      {
        this.KeyDownEvent(e);
        if (e.Handled)
        {
          return;
        }
      }

      var keyDownHandler = new KeyDownHandler(this.Service, this.Config, this._interrupterKeysTimer, 
                                              this.MeasurementSettings, this.Process, this.TestModality, this);

      keyDownHandler.KeyDown (ref e);
    }

    /// <summary>
    /// Stops itself as soon as neither the Space channel nor the AltGr channel is on.
    /// </summary>
    private void interrupterKeysTimer_Tick(object sender, EventArgs e)
    {
      if (!((IHasKeyUpDownState)this).ChannelSpaceOn && !((IHasKeyUpDownState)this).ChannelAltGrOn)
      {
        this._interrupterKeysTimer.Stop();
        return;
      }
      // SpaceKey might be held down, but Windows buffers same keys, so we can't detect whether the key gets released
      // when Space has been held down, we get a changing number of SpaceKeyDowns, whereas a KeyUp is a rare event
      // therefore we test this with Getkeystate
      if (((IHasKeyUpDownState)this).ChannelSpaceOn && ((int)GetAsyncKeyState(System.Windows.Forms.Keys.Space) & 0x8000) == 0)
      {
        OdsTrace.Instance.WriteVerbose("ChannelOff Space timer");
        this.SwitchSpaceChannelOff();
      }
      // The AltGr release is caught through Keys.Menu. The AltGrDown flag is cleared before the
      // channel is switched off.
      if (((IHasKeyUpDownState)this).ChannelAltGrOn && ((int)GetAsyncKeyState(System.Windows.Forms.Keys.Menu) & 0x8000) == 0)
      {
        this.UpdateState(false);
        OdsTrace.Instance.WriteVerbose("ChannelOff altGr timer");
        this.SwitchAltGrChannelOff();
      }
    }

    /// <summary>
    /// ArrowKeysFollowStimulus chooses SwToneOff over SwWarbleToneOff. This reads the _service and
    /// _config fields directly, so both must already be resolved.
    /// </summary>
    private void SwitchAltGrChannelOff()
    {
      var audioMeterService = new AudiometerService(this._service.Audiometer);
      audioMeterService.ChangeMeasurementSetting(this._config.GeneralMeasurementSettings.ArrowKeysFollowStimulus ? MeasurementSettingsChange.SwToneOff : MeasurementSettingsChange.SwWarbleToneOff);
      this.UpdateChannelAltGrOn(false);
    }

    /// <summary>
    /// Same choice for the Space channel: SwNoiseOff when ArrowKeysFollowStimulus is set, otherwise
    /// SwNoiseMaskingOff.
    /// </summary>
    private void SwitchSpaceChannelOff()
    {
      var audioMeterService = new AudiometerService(this._service.Audiometer);
      audioMeterService.ChangeMeasurementSetting(this._config.GeneralMeasurementSettings.ArrowKeysFollowStimulus ? MeasurementSettingsChange.SwNoiseOff : MeasurementSettingsChange.SwNoiseMaskingOff);
      this.UpdateChannelSpaceOn(false);
    }

    public void KeyUp(ref ExtKeyEventArgs e)
    {
      OdsTrace.Instance.WriteVerbose("KeyUp:" + e.KeyCode);
      if (this.KeyUpEvent != null)
      {
        this.KeyUpEvent(e);
        if (e.Handled)
        {
          return;
        }
      }
      // In the Psycho modality, releasing NumPad 4, 6 or 8 stops active VRA devices. It then
      // returns without marking the event handled.
      if (this.TestModality == TM.Psycho)
      {
        switch (e.KeyCode)
        {
          case System.Windows.Forms.Keys.NumPad4:
          case System.Windows.Forms.Keys.NumPad6:
          case System.Windows.Forms.Keys.NumPad8:
            if (VraDevices.Instance.IsActive)
            {
              VraDevices.Instance.Stop(true);
            }
            return;
        }
      }
      // Cases that break fall through to clearing DataWasStored and marking the event handled and
      // suppressed. Cases that return leave the event unhandled.
      switch (e.KeyCode)
      {
        case System.Windows.Forms.Keys.Space:
          this._interrupterKeysTimer.Stop();
          this.SwitchSpaceChannelOff();
          break;
        // On Windows, AltGr arrives as Ctrl+Alt, so a ControlKey release with Alt set ends the
        // AltGr channel.
        case System.Windows.Forms.Keys.ControlKey:
          if (e.Alt)
          {
            this.UpdateState(false);
            this._interrupterKeysTimer.Stop();
            this.SwitchAltGrChannelOff();
          }
          break;
        // A Menu release without AltGrDown is a plain Alt key. It returns, so DataWasStored is
        // kept and the event stays unhandled.
        case System.Windows.Forms.Keys.Menu:
          if (((IHasKeyUpDownState)this).AltGrDown)
          {
            this.UpdateState(false);
            this._interrupterKeysTimer.Stop();
            this.SwitchAltGrChannelOff();
          }
          else
          {
            return;
          }
          break;
        // Acts only after a store was flagged: it runs FrequencyChangeOnStoreCommand and resets
        // the point status and time.
        case System.Windows.Forms.Keys.S:
          if (((IHasKeyUpDownState)this).DataWasStored)
          {
            this.Process.Execute("FrequencyChangeOnStoreCommand");
            this.UpdateState(TPointStatus.EmptyPoint);
            this.UpdateState(int.MinValue);
            // Because && binds tighter than ||, this holds for Psycho whatever the setting, and
            // for Tone only when TurnMaskingOffOnStore is set.
            if (this.Config.ToneMeasurementSettings.TurnMaskingOffOnStore && this.TestModality == TM.Tone || this.TestModality == TM.Psycho)
            {
              this.Process.ExecuteCommand(new CPCommandDescriptor(CPCommandID.R_Masking, false, VirtualChannel.CarhartLeft));
            }
          }
          break;
        // F and F2 both send Featherlight with false.
        case System.Windows.Forms.Keys.F:
        case System.Windows.Forms.Keys.F2:
          this.Process.ExecuteCommand(new CPCommandDescriptor(CPCommandID.Featherlight, false));
          break;
        // F9 release simulates a released responder, stamped with the current tick count.
        case System.Windows.Forms.Keys.F9:
          this.Service.Audiometer.SimulateResponder(new PatientResponseEventArgs(false, false, Environment.TickCount));
          this.UpdateResponderOn(false);
          break;
        // Any other key resets the store point and time and releases the responder if it is on. It
        // returns without marking the event handled.
        default:
          this.UpdateState(TPointStatus.EmptyPoint);
          this.UpdateState(int.MinValue);
          if (((IHasKeyUpDownState)this).ResponderOn)
          {
            this.Service.Audiometer.SimulateResponder(new PatientResponseEventArgs(false, false, Environment.TickCount));
            this.UpdateResponderOn(false);
          }
          return;
      }
      this.UpdateDataWasStored(false);
      e.Handled = true;
      e.SuppressKeyPress = true;
    }

    /// <summary>
    /// Delegates to the process UI and logs the elapsed milliseconds from TickCount. A null panel
    /// is logged as a warning but still returned.
    /// </summary>
    public Control ControlPanel
    {
      get
      {
        int        ticks = Environment.TickCount;
        var control = this.Process.AudTestModalityUI.ControlPanel;
        OdsTrace.Instance.WriteInfo("TestModalityBase says: getControlPanel took " + (Environment.TickCount - ticks) + " ms");
        if (control == null)
        {
          OdsTrace.Instance.WriteWarning("TestModalityBase says: ControlPanel is null...");
        }
        return control;
      }
    }

    /// <summary>
    /// FormView, Menu and ToolBar use the same delegate-and-time pattern, without the null warning.
    /// </summary>
    public Control FormView
    {
      get
      {
        int ticks = Environment.TickCount;
        var result = this.Process.AudTestModalityUI.FormView;
        OdsTrace.Instance.WriteInfo("getFormView took " + (Environment.TickCount - ticks) + " ms");
        return result;
      }
    }

    public Menu Menu
    {
      get
      {
        int ticks = Environment.TickCount;
        var result = this.Process.AudTestModalityUI.Menu;
        OdsTrace.Instance.WriteInfo("getMenu took " + (Environment.TickCount - ticks) + " ms");
        return result;
      }
    }

    public ToolStrip ToolBar
    {
      get
      {
        int ticks = Environment.TickCount;
        var result = this.Process.AudTestModalityUI.ToolBar;
        OdsTrace.Instance.WriteInfo("getToolBar took " + (Environment.TickCount - ticks) + " ms");
        return result;
      }
    }

    public abstract TM TestModality
    {
      get;
    }

    /// <summary>
    /// Intentionally empty; drawing is left to the process UI.
    /// </summary>
    public void Draw(PaintEventArgs pe)
    {
    }
    
    /// <summary>
    /// Forwards the connect request to the resolved process.
    /// </summary>
    public void KernelConnectRequested ()
    {
    	this.Process.KernelConnectRequested ();
    }
  }

  /// <summary>
  /// Tone modality bound to the "ToneProcess" component.
  /// </summary>
  [CLSCompliant(false)]
  [System.Drawing.ToolboxBitmap(typeof(ToneAudiogram), "res.ToneAudiogram.png")]
  [PluginMeta(typeof(ResourceStrings), 
              "ToneAudiogram", "ToneAudiogramDescription", null, "")]
  public sealed class ToneAudiogram : TestModalityBase
  {
    public ToneAudiogram()
      : base("ToneProcess")
    {
    }

    /// <summary>
    /// Read from the Configuration component on every access, not cached. The cast requires that
    /// component to implement IPersistConfiguration.
    /// </summary>
    public override object ViewOptions
    {
      get
      {
        return ((IPersistConfiguration)this.Container.Components["Configuration"]).ToneViewOptions;
      }
      set
      {
        ((IPersistConfiguration)this.Container.Components["Configuration"]).ToneViewOptions = value;
      }
    }

    /// <summary>
    /// Same pattern for the tone measurement settings, which KeyUp passes on into KeyDownHandler.
    /// </summary>
    public override object MeasurementSettings
    {
      get
      {
        return ((IPersistConfiguration)this.Container.Components["Configuration"]).ToneMeasurementSettings;
      }
      set
      {
        ((IPersistConfiguration)this.Container.Components["Configuration"]).ToneMeasurementSettings = value;
      }
    }

    /// <summary>
    /// Constant, so reading it from the base constructor is valid.
    /// </summary>
    public override TM TestModality
    {
      get
      {
        return TM.Tone;
      }
    }
  }

  // musst du eigentlich nicht verwenden, ist nur ein verstecktes kleines Hilfsmittel
  interface IHasKeyUpDownState
  {
    /// <summary>
    /// Each update method pairs with the getter that reads the value it changed.
    /// </summary>
    void UpdateState(TPointStatus storePointStatus);
    TPointStatus StorePointStatus { get; }
    void UpdateState(int storeTime);
    int StoreTime { get; }
    void UpdateState(bool altGrDown);
    bool AltGrDown { get; }
    void UpdateChannelAltGrOn(bool channelAltGrOn);
    bool ChannelAltGrOn { get; }
    void UpdateChannelSpaceOn(bool channelSpaceOn);
    bool ChannelSpaceOn { get; }
    void UpdateDataWasStored(bool dataWasStored);
    bool DataWasStored { get; }
    void UpdateResponderOn(bool responderOn);
    bool ResponderOn { get; }
  }

  /// <summary>
  /// These single-value enums exist only as overload selectors for the KeyUpDownState constructors.
  /// </summary>
  enum IdAltGrDown
  {
    Dummy = 0
  }
  enum IdChannelAltGrOn
  {
    Dummy = 0
  }
  enum IdChannelSpaceOn
  {
    Dummy = 0
  }
  enum IdDataWasStored
  {
    Dummy = 0
  }

  enum IdResponderOn
  {
    Dummy = 0
  }
}
