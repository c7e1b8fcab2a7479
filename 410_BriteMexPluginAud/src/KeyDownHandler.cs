namespace BriteMex.Plugin.Aud
{
  using System;
  using System.Windows.Forms;
  using BriteMex.Data.Audiogram.AudCommon;
  using BriteMex.Diagnostics;
  using BriteMex.Plugin.Aud.Data;
  using BriteMex.Plugin.Aud.Data.Configuration;
  using BriteMex.Plugin.Aud.Logic;
  using BriteMex.Plugin.Aud.UI;

  /// <summary>
  /// The key presses of a test modality, the counterpart of TestModalityBase.KeyUp: the interrupter
  /// keys (Space for the noise/masking channel, AltGr for the tone channel) switch their channel on
  /// while held and start the timer that notices a missed release, S stores the current tone point
  /// once per press, F/F2 hold Featherlight, F9 holds the simulated patient response, and in Psycho
  /// NumPad4/6/8 start the VRA reinforcement left/right/center. Built anew on each key press by
  /// TestModalityBase.KeyDown, so it reads the current settings; the state that lasts from press to
  /// release is kept by the test modality (IHasKeyUpDownState).
  /// </summary>
  internal sealed class KeyDownHandler
  {
    private readonly AudService _service;
    private readonly IConfiguration _config;
    private readonly KeyUpDownTimer _interrupterKeysTimer;
    private readonly IProcess _process;
    private readonly TM _testModality;
    private readonly IHasKeyUpDownState _state;

    /// <summary>
    /// measurementSettings is the test modality's own settings object; no key reads it.
    /// </summary>
    internal KeyDownHandler(AudService service, IConfiguration config, KeyUpDownTimer interrupterKeysTimer,
                            object measurementSettings, IProcess process, TM testModality, IHasKeyUpDownState state)
    {
      this._service = service;
      this._config = config;
      this._interrupterKeysTimer = interrupterKeysTimer;
      this._process = process;
      this._testModality = testModality;
      this._state = state;
    }

    internal void KeyDown(ref ExtKeyEventArgs e)
    {
      OdsTrace.Instance.WriteVerbose("KeyDown:" + e.KeyCode);
      // In Psycho NumPad4, 6 and 8 start the VRA device of their side; KeyUp stops it again.
      if (this._testModality == TM.Psycho)
      {
        switch (e.KeyCode)
        {
          case Keys.NumPad4:
            this.StartVra(VraLocation.Left);
            e.Handled = true;
            return;
          case Keys.NumPad6:
            this.StartVra(VraLocation.Right);
            e.Handled = true;
            return;
          case Keys.NumPad8:
            this.StartVra(VraLocation.Center);
            e.Handled = true;
            return;
        }
      }
      switch (e.KeyCode)
      {
        case Keys.Space:
          if (!this._state.ChannelSpaceOn)
          {
            this.ChangeMeasurementSetting(this._config.GeneralMeasurementSettings.ArrowKeysFollowStimulus ? MeasurementSettingsChange.SwNoiseOn : MeasurementSettingsChange.SwNoiseMaskingOn);
            this._state.UpdateChannelSpaceOn(true);
          }
          this._interrupterKeysTimer.Start();
          break;
        // AltGr comes as Ctrl plus Alt; depending on which of the two Windows reports last, the
        // key code is ControlKey (with Alt) or Menu (with Control).
        case Keys.ControlKey:
        case Keys.Menu:
          if (!(e.KeyCode == Keys.ControlKey ? e.Alt : e.Control))
          {
            return;
          }
          this._state.UpdateState(true);
          if (!this._state.ChannelAltGrOn)
          {
            this.ChangeMeasurementSetting(this._config.GeneralMeasurementSettings.ArrowKeysFollowStimulus ? MeasurementSettingsChange.SwToneOn : MeasurementSettingsChange.SwWarbleToneOn);
            this._state.UpdateChannelAltGrOn(true);
          }
          this._interrupterKeysTimer.Start();
          break;
        case Keys.S:
          // A held key repeats its key-down; the point is stored on the first one only. KeyUp
          // resets the store time to int.MinValue.
          if (this._state.StoreTime == int.MinValue)
          {
            this._state.UpdateState(TPointStatus.psNormal);
            this._state.UpdateState(Environment.TickCount);
            this._process.ExecuteCommand(new CPCommandDescriptor(CPCommandID.StoreToneTrackPrimary, this._state.StorePointStatus));
            this._state.UpdateDataWasStored(true);
          }
          break;
        case Keys.F:
        case Keys.F2:
          this._process.ExecuteCommand(new CPCommandDescriptor(CPCommandID.Featherlight, true));
          break;
        case Keys.F9:
          // The key has no side, so the response is given on both.
          if (!this._state.ResponderOn)
          {
            this._service.Audiometer.SimulateResponder(new PatientResponseEventArgs(true, true, Environment.TickCount));
            this._state.UpdateResponderOn(true);
          }
          break;
        default:
          return;
      }
      e.Handled = true;
      e.SuppressKeyPress = true;
    }

    /// <summary>
    /// Pressing the location that is already running is ignored, as on the ACP keypad, so a held
    /// key does not restart the effect.
    /// </summary>
    private void StartVra(VraLocation location)
    {
      if (!VraDevices.Instance.IsActive || VraDevices.Instance.ActiveVra.Location != location)
      {
        VraDevices.Instance.Start(this._config.PediatricMeasurementSettings.VraConfiguration.Effect,
                                  this._config.PediatricMeasurementSettings.VraConfiguration.Pattern,
                                  location);
      }
    }

    private void ChangeMeasurementSetting(MeasurementSettingsChange change)
    {
      new AudiometerService(this._service.Audiometer).ChangeMeasurementSetting(change);
    }
  }
}
