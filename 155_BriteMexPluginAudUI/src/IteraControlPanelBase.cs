using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Types;
using BriteMex.TaskBar;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Control Panel base for GUS IEC60645 Itera audiometric devices
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1708:IdentifiersShouldDifferByMoreThanCase", Justification = "Itera/GUS")]
  [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<IteraControlPanelBase, ControlPanel>))]
  public abstract class IteraControlPanelBase : ControlPanel
  {
    /// <summary>
    /// Expando control showing the stimulus signal information
    /// </summary>
    protected Expando expandoStimulus;

    /// <summary>
    /// Expando control showing the masking signal information
    /// </summary>
    protected Expando expandoMasking;

    /// <summary>
    /// Expando control showing the test mode
    /// </summary>
    protected Expando expandoTestMode;
    
    /// <summary>
    /// Contains information about the stimulus
    /// </summary>
    protected ControlPanelMeasCondControl stimulusControl;

    /// <summary>
    /// Contains information about the second stimulus (appears in the free field dialog)
    /// </summary>
    protected ControlPanelMeasCondControl stimulus2Control;

    /// <summary>
    /// Contains information about the masking
    /// </summary>
    protected ControlPanelMeasCondControl maskingControl;

    /// <summary>
    /// Contains information about the test mode
    /// </summary>
    protected ControlPanelTestModeControl testModeControl;

    /// <summary>
    /// Indicates whether the masking signal expando is explictly collapsed
    /// </summary>
    private bool maskingCollapsed;
                
    /// <summary>
    /// Initializes a new instance of the IteraControlPanelBase class (static and free field device)
    /// </summary>
    /// <param name="audioMeasurement">Interface used to control the audiometric device</param>
    /// <param name="config">Program configuration</param>
    /// <param name="connectionState">Interface controlling the device connection state</param>
    /// <param name="helpKeyword">Help keyword</param>
    public IteraControlPanelBase(
      IAudioMeasurement audioMeasurement,
      IConfiguration config,
      ConnectionState connectionState,
      string helpKeyword)
      : base(audioMeasurement, config, connectionState, helpKeyword)
    {
    }

    /// <summary>
    /// Create Expandoes. (Override from ControlPanel)
    /// </summary>
    protected override void CreateConnectedExpandoes()
    {
      // Stimulus, masking and test mode are created in this order on connect; each call does
      // nothing when its expando already exists.
      this.ShowStimulus();
      this.ShowMasking();
      this.ShowTestMode();
    }

    /// <summary>
    /// Gets connected audiometer device name.
    /// </summary>
    public override string DeviceName
    {
      // A fixed name, the same for every Itera panel built on this base.
      get { return "Itera"; }
    }

    /// <summary>
    /// Show the stimulus control in a expando
    /// </summary>
    private void ShowStimulus()
    {
      // The expando is created once; later connects reuse the same controls.
      if (this.expandoStimulus == null)
      {
        this.stimulusControl = new ControlPanelMeasCondControl();
        this.expandoStimulus = CreateExpandoWrapper(this.stimulusControl);
        this.expandoStimulus.Text = StringResource.Stimulus;
      }
    }
    
    /// <summary>
    /// Show the stimulus control in a expando
    /// </summary>
    private void ShowStimulus2(bool show)
    {
      if (show)
      {
        if (this.stimulus2Control == null)
        {
          // Collapsing and suspending layout while the child is added keeps the expando from
          // redrawing at an intermediate size; the expand and ResumeLayout further down undo both.
          this.expandoStimulus.Collapsed = true;
          this.expandoStimulus.SuspendLayout();
         
          this.stimulus2Control = new ControlPanelMeasCondControl();
          this.expandoStimulus.Controls.Add(this.stimulus2Control);
          // The second control is placed directly under the first with the same left edge and
          // width, and anchored so it stretches with the expando.
          this.stimulus2Control.Top = this.stimulusControl.Bottom;
          this.stimulus2Control.Left = this.stimulusControl.Left;
          this.stimulus2Control.Width = this.stimulusControl.Right - this.stimulusControl.Left;
          this.stimulus2Control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        // Ensure that the expando is big enough:
        if (this.expandoStimulus.ExpandedHeight < this.stimulus2Control.Bottom)
        {
          // Ten pixels of margin below the lowest child; the height only grows here and is never
          // reduced.
          this.expandoStimulus.ExpandedHeight = this.stimulus2Control.Bottom + 10;
        }

        this.expandoStimulus.Collapsed = false;
        this.expandoStimulus.ResumeLayout();
      }
      else if (!show && this.stimulus2Control != null)
      {
        // Collapse and expand around the removal so the expando redraws at the shrunk height.
        this.expandoStimulus.Collapsed = true;

        this.expandoStimulus.Controls.Remove(this.stimulus2Control);
        this.stimulus2Control = null;
        // The height is reset to fit only the first stimulus control, plus the same ten pixel
        // margin.
        this.expandoStimulus.ExpandedHeight = this.stimulusControl.Bottom + 10;
        this.expandoStimulus.Collapsed = false;
      }
    }

    /// <summary>
    /// Show the masking control in a expando
    /// </summary>
    private void ShowMasking()
    {
      if (this.expandoMasking == null)
      {
        this.maskingControl = new ControlPanelMeasCondControl();
        // Masking starts blank, with no ear and no stimulus, until UpdateControl supplies a
        // masking output.
        this.maskingControl.Conditions = string.Empty;
        this.maskingControl.Conduction = string.Empty;
        this.maskingControl.CurrentEar = EarStates.NoEar;
        this.maskingControl.Stimulus = false;
        this.expandoMasking = CreateExpandoWrapper(this.maskingControl);
        this.expandoMasking.Text = StringResource.Masking;
      }
    }

    /// <summary>
    /// Show the test mode control in a expando
    /// </summary>
    private void ShowTestMode()
    {
      if (this.expandoTestMode == null)
      {
        this.testModeControl = new ControlPanelTestModeControl();
        this.expandoTestMode = CreateExpandoWrapper(this.testModeControl);
        this.expandoTestMode.Text = StringResource.Test;
      }
    }

    /// <summary>
    /// Sets the signal control
    /// </summary>
    /// <param name="ear1">Ear channel 1</param>
    /// <param name="ear2">Ear channel 2</param>
    /// <param name="output1">Output to display in channel 1</param>
    /// <param name="output2">Output to display in channel 2</param>
    /// <param name="type1">Type to display in channel 1</param>
    /// <param name="type2">Type to display in channel 2</param>
    private void SetSignal(EarStates ear1, EarStates ear2, string output1, string output2, string type1, string type2)
    {
      this.SetSignalControl(this.stimulusControl, ear1, output1, type1);

      // A second stimulus needs both an output and a type; if either is empty the second control
      // is removed.
      if (!string.IsNullOrEmpty(type2) && !string.IsNullOrEmpty(output2))
      {
        this.ShowStimulus2(true);
        this.SetSignalControl(this.stimulus2Control, ear2, output2, type2);
      }
      else
      {
        this.ShowStimulus2(false);
      }
    }

    /// <summary>
    /// Updates the displayed settings from a pair of MeasurementSettings.
    /// </summary>
    /// <param name="measSettings">Measurement settings containing information which should be displayed in this control panel</param>
    /// <param name="deltaMeasSettings">Delta measurement settings. Can be null if not needed.</param>
    public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
    {
      EarStates stimulusEar = MeasCondHelper.GetSide(measSettings.MeasCond.SignalOutput1);
      // The masking side is the channel 2 output side, the same value used for the second
      // stimulus.
      EarStates stimulus2Ear = MeasCondHelper.GetSide(measSettings.MeasCond.SignalOutput2);
      IMeasCond mc = measSettings.MeasCond;
      ITonePoint tp = measSettings.TonePoint;

      // Set stimulus
      string stimulusOutput = SignalOutputString(mc, tp, Channel.Channel1);
      string stimulus2Output = string.Empty;
      // The channel 2 output is shown as a second stimulus when channel 1 carries noise or channel
      // 2 carries a stimulus signal at its intensity.
      if (MeasCondHelper.IsChannel1Noise(mc, tp.Intensity1) || MeasCondHelper.IsChannel2StimulusSignal(mc, tp.Intensity2))
      {
        stimulus2Output = SignalOutputString(mc, tp, Channel.Channel2);
      }

      string signalType = SignalPresentTypeString(SignalTypeString(mc.SignalType1, mc.InputChannelNo1), PresentTypeString(mc.PresentType1));
      string signal2Type = SignalPresentTypeString(SignalTypeString(mc.SignalType2, mc.InputChannelNo2), PresentTypeString(mc.PresentType2));
      this.SetSignal(stimulusEar, stimulus2Ear, stimulusOutput, stimulus2Output, signalType, signal2Type);

      // Set masking
      string maskingOutput = MeasCondHelper.IsMasking(mc, tp) ? SignalOutputString(mc, tp, Channel.Channel2) : string.Empty;
      // Masking shows an input channel number only for pre-recorded and microphone signals; every
      // other signal type passes null, so no "Ch" suffix is added.
      short? channelNumber = mc.SignalType2 == TSignalType.PreRecorded || mc.SignalType2 == TSignalType.MIC ? mc.InputChannelNo2 : (short?)null;
      string maskingType = SignalPresentTypeString(SignalTypeString(mc.SignalType2, channelNumber), PresentTypeString(mc.PresentType2));
      // Masking is shown on the channel 2 side directly; OtherEar is not applied.
      this.SetMasking(stimulus2Ear, maskingOutput, maskingType);
    }

    /// <summary>
    /// Helper method to determine other ear for masking signal
    /// </summary>
    /// <param name="ear">Stimulus Ear</param>
    /// <returns>Masking Ear</returns>
    private static EarStates OtherEar(EarStates ear)
    {
      switch (ear)
      {
        case EarStates.LeftEar:
          return EarStates.RightEar;

        case EarStates.RightEar:
          return EarStates.LeftEar;

        default:
          // Any value other than left or right, including no ear, is returned unchanged.
          return ear;
      }
    }

    /// <summary>
    /// Sets the masking signal information
    /// </summary>
    /// <param name="ear">Ear</param>
    /// <param name="output">Output such as Air/Bone conduction</param>
    /// <param name="type">Type of signal</param>
    private void SetMasking(EarStates ear, string output, string type)
    {
      // If both output and type is empty the expando should be closed
      if (string.IsNullOrEmpty(output) || string.IsNullOrEmpty(type))
      {
        // When already collapsed for lack of masking, the fields are not cleared again.
        if (this.maskingCollapsed)
        {
          this.expandoMasking.Collapsed = true;
          return;
        }

        // The fields are cleared while the expando is briefly expanded, so the cleared, disabled
        // state is what shows on the next expand.
        this.SuspendLayout();

        this.expandoMasking.Collapsed = false;
        this.maskingControl.Conditions = string.Empty;
        this.maskingControl.Conduction = string.Empty;
        this.maskingControl.Stimulus = false;
        this.maskingControl.CurrentEar = EarStates.NoEar;
        this.maskingControl.Enabled = false;
        this.ResumeLayout();

        // Remembering the collapse keeps SetSupportState from reopening an empty masking panel.
        this.maskingCollapsed = this.expandoMasking.Collapsed = true;
      }
      else
      {
        // A valid masking output and type clear the remembered collapse, so logon state governs
        // the panel again.
        this.maskingCollapsed = this.expandoMasking.Collapsed = false;
        this.maskingControl.Enabled = true;
        this.SetSignalControl(this.maskingControl, ear, output, type);
      }
    }

    /// <summary>
    /// Updates control panel to indicate a stimulus.
    /// </summary>
    /// <param name="measSettings">Current measurement settings values, with channel state updated</param>
    public override void Stimulus(IMeasurementSettings measSettings)
    {
      if (measSettings != null)
      {
        // Channel 1 drives the stimulus indicator unless only channel 2 is the stimulus channel;
        // if neither channel is flagged as stimulus, channel 1 still counts as the stimulus.
        this.stimulusControl.Stimulus = measSettings.IsCh1Stimulus() || !measSettings.IsCh2Stimulus() ? measSettings.Channel1On : measSettings.Channel2On;
        // Masking takes whichever channel the stimulus indicator did not use, so the two
        // indicators always show opposite channels.
        this.maskingControl.Stimulus = measSettings.IsCh1Stimulus() || !measSettings.IsCh2Stimulus() ? measSettings.Channel2On : measSettings.Channel1On;
        if (this.stimulus2Control != null)
        {
          // The second stimulus shares the on/off state of the first and has no channel of its own
          // here.
          this.stimulus2Control.Stimulus = this.stimulusControl.Stimulus;
        }
      }
    }

    /// <summary>
    /// Gets or sets the test mode indicator for the plug-in.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "There's no danger doing this and I can't remember why")]
    public override string TestMode
    {
      get
      {
        return this.testModeControl.TestMode;
      }

      set
      {
        // A null or empty mode collapses and disables the panel but keeps the previous TestMode
        // text, so the getter still returns the old value.
        if (value == null || value.Length == 0)
        {
          this.expandoTestMode.Collapsed = true;
          this.testModeControl.Enabled = false;
        }
        else
        {
          this.expandoTestMode.Collapsed = false;
          this.testModeControl.Enabled = true;
          this.testModeControl.TestMode = value;
        }
      }
    }

    /// <summary>
    /// Sets control panel state, used to set connected/disconnected status etc.
    /// </summary>
    /// <param name="supportSate">The new control panel state</param>
    public override void SetSupportState(ControlPanelSupport supportSate)
    {
      bool isLoggedOn = EnumUtil.ControlPanelSupport2Bool(supportSate);
      // Logged off collapses and disables the stimulus panel; logged on expands and enables it.
      this.expandoStimulus.Collapsed = !isLoggedOn;
      this.expandoStimulus.Enabled = isLoggedOn;

      // Once masking has been collapsed because no masking signal is present, logging on does not
      // reopen it; only SetMasking with a non-empty output and type clears maskingCollapsed.
      this.expandoMasking.Collapsed = this.maskingCollapsed ? this.maskingCollapsed : !isLoggedOn;
      this.expandoMasking.Enabled = isLoggedOn;
    }

    /// <summary>
    /// Gets the current control panel state
    /// </summary>
    /// <returns>Null if it is not possible to determine the control panel state</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Is not suitable as properties")]
    public override ControlPanelSupport? GetSupportState()
    {
      // Support state is read back from the stimulus expando's Enabled flag, which SetSupportState
      // sets from the logon state.
      return EnumUtil.Bool2ControlPanelSupport(this.expandoStimulus.Enabled);
    }

    /// <summary>
    /// Gets or sets the test running state for the plug-in.
    /// </summary>
    public override bool TestRunning
    {
      get
      {
        return this.testModeControl.TestRunning;
      }

      set
      {
        this.testModeControl.TestRunning = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a running test is paused (has no effect if TestRunning is false).
    /// </summary>
    public override bool TestPaused
    {
      get
      {
        return this.testModeControl.TestPaused;
      }

      set
      {
        this.testModeControl.TestPaused = value;
      }
    }

    /// <summary>
    /// Sets the signal control
    /// </summary>
    /// <param name="control">Control to set the component on</param>
    /// <param name="ear">EarSide to set to the signal</param>
    /// <param name="output">Output to display about the signal</param>
    /// <param name="type">Type to display about the signal</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Assertion")]
    public virtual void SetSignalControl(ControlPanelMeasCondControl control, EarStates ear, string output, string type)
    {
      if (control == null)
      {
        // The reported parameter name differs from the actual parameter name "control".
        throw new ArgumentNullException("signalControl");
      }

      control.CurrentEar = ear;
      control.Conduction = output;
      control.Conditions = type;
    }

    /// <summary>
    /// Get a string to display regarding the audiometric TSignalOutput
    /// </summary>
    /// <param name="measCond">The measurement condition</param>
    /// <param name="tonePoint">The tone point</param>
    /// <param name="channel">The channel number: 0 or 1</param>
    /// <returns>A presentable string for the signal output</returns>
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Done in the DLL the code belong to")]
    private static string SignalOutputString(IMeasCond measCond, ITonePoint tonePoint, Channel channel)
    {
      string output = string.Empty;

      if (channel == Channel.Channel1)
      {
        TSignalOutput stimOutput = measCond.GetStimulusOutput();
        switch (stimOutput)
        {
          case TSignalOutput.HL_EarPhone: // Audiogram HL
          case TSignalOutput.DB_EarPhone: // Audiogram dB
          case TSignalOutput.SPL_EarPhone: // Audiogram SPL
            output = StringResource.AirConduction;
            break;

          case TSignalOutput.HL_BoneVibrator: // Audiogram HL
          case TSignalOutput.DB_BoneVibrator: // Audiogram dB
          case TSignalOutput.SPL_BoneVibrator: // Audiogram SPL
            output = StringResource.BoneConduction;
            break;

          case TSignalOutput.FF_HL:
          case TSignalOutput.FF_dB:
          case TSignalOutput.FF_SPL:
            output = StringResource.FreeField;
            break;

          // Insert phones count as air conduction for the stimulus.
          case TSignalOutput.HL_InsertPhone:
          case TSignalOutput.dB_InsertPhone:
          case TSignalOutput.SPL_InsertPhone:
            {
              output = StringResource.AirConduction;
              break;
            }

          // An unmapped stimulus output gives an empty string.
          default:
            {
              break;
            }
        }
      }
      else
      {
        // Only HL and dB masking outputs are mapped; SPL and any other output leave the string
        // empty, which SetMasking treats as no masking.
        TSignalOutput maskOutput = measCond.GetMaskingOutput();
        switch (maskOutput)
        {
          case TSignalOutput.HL_EarPhone: // Audiogram HL
          case TSignalOutput.DB_EarPhone: // Audiogram dB
            output = StringResource.AirMasked;
            break;

          case TSignalOutput.HL_BoneVibrator: // Audiogram HL
          case TSignalOutput.DB_BoneVibrator: // Audiogram dB
            output = StringResource.BoneConduction;
            break;

          case TSignalOutput.FF_HL:
          case TSignalOutput.FF_dB:
            output = StringResource.FreeField;
            break;

          case TSignalOutput.HL_InsertPhone:
          case TSignalOutput.dB_InsertPhone:
            // Insert-phone masking reads as air conduction when the stimulus is also on an insert
            // phone, and as insert phone otherwise.
            output = measCond.GetStimulusOutput().IsInsert() ? StringResource.AirConduction : StringResource.InsertPhone;
            break;
        }
      }

      return output;
    }

    /// <summary>
    /// Gets a presentable string with signal type merged with presentation type
    /// </summary>
    /// <param name="signalType">The signal type</param>
    /// <param name="presentType">The present type</param>
    /// <returns>The to represent the signal type and presentation type</returns>
    private static string SignalPresentTypeString(string signalType, string presentType)
    {
      // Modify signaltype string if neccesary
      if (signalType.Length > 0)
      {
        if (presentType != null && presentType.Length > 0)
        {
          // For example, "Tone" and "Pulsed" give "Tone, Pulsed".
          return signalType + ", " + presentType; 
        }

        return signalType;
      }
      else
      {
        return presentType;
      }
    }

    /// <summary>
    /// Return a presentable string for a signal type
    /// </summary>
    /// <param name="signalType">The signal types</param>
    /// <param name="channel">The channel valid for PreRecorded and External</param>
    /// <returns>A presentable string</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Converted to nullable type")]
    private static string SignalTypeString(TSignalType signalType, short? channel)
    {
      string result;
      switch (signalType)
      {
        case TSignalType.PreRecorded:
          result = StringResource.PreRecorded;
          break;

        case TSignalType.MIC:
          result = StringResource.MIC;
          break;

        case TSignalType.GNNoise:
          result = StringResource.NarrowBandNoise;
          break;

        // This noise type shows no name, so only the present type and any channel suffix remain.
        case TSignalType.GrundigNoiseAutotest:
          result = string.Empty;
          break;

        case TSignalType.PinkNoise:
          result = StringResource.PN;
          break;

        case TSignalType.SpeechNoise:
          result = StringResource.SpeechNoise;
          break;

        case TSignalType.Tone:
          result = StringResource.Tone;
          break;

        case TSignalType.Unknown:
          result = StringResource.Unknown;
          break;

        case TSignalType.UserDefinedNoise1:
          result = StringResource.User1;
          break;

        case TSignalType.UserDefinedNoise2:
          result = StringResource.User2;
          break;

        case TSignalType.UserDefinedNoise3:
          result = StringResource.User3;
          break;

        case TSignalType.WhiteNoise:
          result = StringResource.WhiteNoise;
          break;

        case TSignalType.Warble:
          result = StringResource.Warble;
          break;

        default:
          result = string.Empty;
          break;
      }

      // -32767 is treated as "no channel" and adds no suffix; any other value adds " " plus
      // StringResource.ChX formatted with the number.
      if (channel.HasValue && channel.Value != -32767)
      {
        // The suffix is appended even when the type name is empty, which leaves a leading space.
        result = result + " " + string.Format(CultureInfo.InvariantCulture, StringResource.ChX, channel.Value);
      }

      return result;
    }

    /// <summary>
    /// Return a presentable string for a present type
    /// </summary>
    /// <param name="presentType">The present type</param>
    /// <returns>A presentable string</returns>
    private static string PresentTypeString(TPresentType presentType)
    {
      string result = string.Empty;
      switch (presentType)
      {
        // Only pulsed presentation gets a label; continuous, sweep and the other listed modes, and
        // any unlisted value, give an empty string.
        case TPresentType.PULSED:
          result = StringResource.Pulsed;
          break;

        case TPresentType.CONT:
        case TPresentType.INTERRUPT:
        case TPresentType.SWEEP:
        case TPresentType.PULSEDPULSEDCONT:
        case TPresentType.PULSEDPULSEDPULSEDCONT:
        case TPresentType.CHIRP:
        case TPresentType.SWEEPBURST:
        case TPresentType.SWEEPBURSTC:
          break;
      }

      return result;
    }
  }
}
