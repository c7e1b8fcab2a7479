/*
 * Keeps one shared floating talk-forward dialog and mirrors measurement and configuration state
 * into it, turning the user's changes in that dialog back into command events. UpdateInterCom
 * decides from the measurement settings and the running mode whether the dialog should exist, then
 * creates or closes it. It then pushes either every value or only the changed values into the
 * dialog's controls. UpdateControls must supply the configuration before the dialog is created, or
 * the volume slider range, labels and microphone click step stay unset. The flags TFclosing and
 * update, shared by all methods, stop writes to a closing dialog and suppress the ButtonList
 * command when this class closes the dialog itself.
 */
using System;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Singleton component: the private constructor and the static Instance property make every
    /// screen share one handler, and so one dialog.
    /// </summary>
    public class TalkForwardHandler : Component
    {
        /// <summary>
        /// Remembered dialog location: overwritten from the dialog's Location in
        /// talkover_FormClosing, and reset to the default when empty or outside every screen's
        /// working area.
        /// </summary>
        private System.Drawing.Point talkForwardStartpoint;
        /// <summary>
        /// Fallback location, set to (600, 400) in the constructor.
        /// </summary>
        private System.Drawing.Point defaultStartPoint;

        /// <summary>
        /// Set to false around programmatic closes so talkover_FormClosed does not send the
        /// ButtonList command; left true for closes started by the user.
        /// </summary>
        private bool update = true;
        /// <summary>
        /// True from construction until CreateTFDialog has wired the dialog, and again from
        /// FormClosing onward; every method that writes to TF checks it first.
        /// </summary>
        private bool TFclosing = true;

        /// <summary>
        /// The dialog itself; null whenever no dialog is open.
        /// </summary>
        private TalkForward TF;

        // Required by the TF dialog
        private IMeasurementSettings _lastFullMeasSetting;

        /// <summary>
        /// Sadly we need the last configuration to block controls in talkforward
        /// </summary>
        private IConfiguration _lastconfig;

        /// <summary>
        /// Starts as RecordA, so SetVUmeter sends NaN until an ear state of Binaural, Left or Right
        /// is set.
        /// </summary>
        EarStates currentEar = EarStates.RecordA;

        /// <summary>
        /// Last computed visibility; UpdateInterCom creates or closes the dialog only when the
        /// newly computed value differs from this.
        /// </summary>
        private bool showTF;

        #region Singleton

        /// <summary>
        /// A new Point is (0,0), so IsEmpty is true here and the start point always becomes (600,
        /// 400) at construction.
        /// </summary>
        private TalkForwardHandler()
        {
            this.defaultStartPoint.X = 600;
            this.defaultStartPoint.Y = 400;
            if (this.talkForwardStartpoint.IsEmpty || this.talkForwardStartpoint.X < 0 || this.talkForwardStartpoint.Y < 0)
                this.talkForwardStartpoint = this.defaultStartPoint;
        }

        /// <summary>
        /// Lazily creates the instance on first read. The setter acts only on null: it disposes the
        /// current instance, so the next read builds a fresh one. Assigning a non-null value does
        /// nothing.
        /// </summary>
        public static TalkForwardHandler Instance
        {
            get
            {
                if (_talkForwardHandler == null)
                {
                    _talkForwardHandler = new TalkForwardHandler();
                }
                return _talkForwardHandler;
            }
            set
            {
                if (value == null)
                {
                    if (_talkForwardHandler != null)
                    {
                        // Disposes the dialog and the event container; see Dispose below.
                        _talkForwardHandler.Dispose(true);
                        _talkForwardHandler = null;
                    }
                }
            }
        }

        /// <summary>
        /// Lets callers check for an instance without creating one, unlike reading Instance.
        /// </summary>
        public static bool IsInstantiated
        {
            get { return _talkForwardHandler != null; }
        }

        #endregion

        #region Delegates

        private EventContainer eventContainer = new EventContainer();

        protected EventContainer EventContainer
        {
            get { return eventContainer; }
        }

        public void RemoveEvents()
        {
            this.eventContainer.RemoveAll();
        }

        #endregion
//------------- Begin - For the AudTM to set/get TalkForward's status

        public void SetVUmeter(float mic)
        {
            // Sends the mic level only while the dialog is open and the ear is Binaural, Left or
            // Right; for any other ear, NaN is sent instead.
            if (this.TF != null && !this.TFclosing)
            {
                if (this.currentEar == EarStates.Binaural || this.currentEar == EarStates.Left || this.currentEar == EarStates.Right) 
                {
                    TF.VuMeter(mic);
                }
                else
                {
                    TF.VuMeter(float.NaN);
                }
            }
        }

        /// <summary>
        /// Empty (0,0) maps to the default in both directions, so assigning (0,0) stores (600,
        /// 400).
        /// </summary>
        public System.Drawing.Point TalkForwardStartPoint
        {
            get 
            {
                if (this.talkForwardStartpoint.IsEmpty)
                {
                    return this.defaultStartPoint;
                }

                return this.talkForwardStartpoint;
            }
            set 
            {
                if (value.IsEmpty)
                {
                    this.talkForwardStartpoint = this.defaultStartPoint;
                }
                else
                {
                    this.talkForwardStartpoint = value;
                }
            }
        }

        public int TalkForwardOutputLevel
        {
            get
            {
                if (this.TF != null && !this.TFclosing)
                {
                    // The slider holds a double; Convert.ToInt32 rounds it to the nearest integer,
                    // with halves going to the even one.
                    return Convert.ToInt32(TF.VolumeSliderValue);
                }
                else 
                {
                    // Sentinel for no open dialog: Int16.MinValue + 1 is -32767.
                    return Int16.MinValue + 1;
                }
            }

            set
            {
                if (this.TF != null && !this.TFclosing)
                {
                    TF.VolumeSliderValue = Convert.ToDouble(value);
                }
            }
        }

        public EarStates CurrentEar
        {
            set { currentEar = value; }
            get { return currentEar; }
        }

        /// <summary>
        /// Setting true opens the dialog only if none exists, settings have arrived through
        /// UpdateInterCom and TalkForwardOn is set; setting false closes it. The getter also
        /// requires the form to be visible.
        /// </summary>
        public bool TalkForwardShown
        {
            set
            {
                if (value)
                {
                    if (this.TF == null && this._lastFullMeasSetting != null && this._lastFullMeasSetting.InterCom.TalkForwardOn)
                    {
                        this.showTF = true;
                        this.CreateTFDialog(this._lastFullMeasSetting);
                    }
                }
                else
                {
                    if (this.TF != null)
                    {
                        // Stops talkover_FormClosed from sending the ButtonList command for this
                        // programmatic close.
                        this.update = false;

                        this.showTF = false;
                        this.TF.Close();
                        // talkover_FormClosed also clears TF; this assignment keeps the field null
                        // even if that handler did not run.
                        this.TF = null;

                        this.update = true;
                    }
                }
            }
            get
            {
                if (this.TF != null && !this.TFclosing && this.TF.Visible)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Cached test modality; the allow-stimulus state is re-pushed only when the reported test
        /// modality differs from this.
        /// </summary>
        TM _currentTM = TM.None;
        /// <summary>
        /// Stores the configuration for later slider and talkback ranges. If the dialog is open and
        /// the test modality has changed, stimulation is allowed for every test modality except
        /// Fitting.
        /// </summary>
        public void UpdateControls(IConfiguration config)
        {
            _lastconfig = config;
            if (_currentTM != config.RuntimeState.CurrentTM)
            {
                _currentTM = config.RuntimeState.CurrentTM;
                if (TF != null && !this.TFclosing)
                {
                    if (_currentTM != TM.Fitting)
                        TF.HandleAllowStimulus(true);
                    else
                        TF.HandleAllowStimulus(false);
                }

            }
        }

//------------- End - For the AudTM to set/get TalkForward's status

        private void ApplyMeasSettingsToGUI(IMeasurementSettings fms)
        {
            // Full refresh: overwrites every dialog control from the complete measurement
            // settings. It is used right after creating the dialog.
            if (this.TF != null && !this.TFclosing)
            {
                // The AudioScan audiometer variants hide the microphone image; None and all others
                // show it.
                switch (fms.Audiometer)
                {
                    case Audiometers.AudioScan:
                    case Audiometers.AudioScanIPlus2S2:
                    case Audiometers.AudioScanRA:
                    case Audiometers.AudioScanVerifierSystem:
                        TF.pictureBox1.Visible = false;
                        break;
                    case Audiometers.None:
                    default:
                        TF.pictureBox1.Visible = true;
                        break;
                }
                TF.micLevelTracker.Minimum = fms.InterCom.MicLevelMin;
                TF.micLevelTracker.Maximum = fms.InterCom.MicLevelMax;

                TF.checkBoxAllowStim.Checked = fms.InterCom.AllowToneStimulation;
                TF.checkBoxTalkBack.Checked = fms.InterCom.TalkbackOn;

                if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Headset)
                {
                    TF.pictureBox1.Image = StringResource._32_Headset;
                    // Stored microphone levels are divided by ten for the tracker, e.g. a stored
                    // 125 is shown as 12.5.
                    TF.micLevelTracker.Value = fms.InterCom.MicLevelHeadset / 10.0f;
                }
                else if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Desktop)
                {
                    TF.pictureBox1.Image = StringResource._32_Mic;
                    TF.micLevelTracker.Value = fms.InterCom.MicLevelTable / 10.0f;
                }

                // The talkback range is taken from _lastconfig only once UpdateControls has
                // supplied it.
                if (this._lastconfig != null)
                {
                    IMonitoringAndLevels monAndLevel  = this._lastconfig.PluginConfiguration.MonitoringAndLevels;
                    TF.talkBackLevelTracker.Minimum = monAndLevel.Talkback.MinValue;
                    TF.talkBackLevelTracker.Maximum = monAndLevel.Talkback.MaxValue;
                }

                // fms must also implement IDeltaMeasurementSettings, because the helper takes the
                // delta type; otherwise the cast throws InvalidCastException.
                int ValueTalkback = MeasurementSettingsHelper.GetValueTalkback((IDeltaMeasurementSettings)fms);
                TF.talkBackLevelTracker.Value = ValueTalkback;

                // Same tenfold scaling as the microphone levels, e.g. a stored 300 gives a slider
                // value of 30.
                double ValueTalkforward = fms.InterCom.TalkForwardLevel / 10.0f;
                TF.VolumeSliderValue = ValueTalkforward;
                    
                TF.UpdateWarnings(fms);

                // Stimulation is allowed unless the cached test modality is Fitting.
                if (_currentTM != TM.Fitting)
                    TF.HandleAllowStimulus(true);
                else
                    TF.HandleAllowStimulus(false);
            }
        }

        /// <summary>
        /// Incremental refresh: each block runs only when the matching delta field is non-null. The
        /// new values are read from the full settings, except the microphone and talkback levels,
        /// which the helper derives from the delta.
        /// </summary>
        private void ApplyMeasSettingsToGUI(IMeasurementSettings fms, IDeltaMeasurementSettings dms)
        {
            if (this.TF != null && !this.TFclosing)
            {
                // A changed audiometer resets the image visibility and the microphone range,
                // matching the full refresh.
                if (dms.Audiometer !=null)
                {
                    switch (dms.Audiometer.Value)
                    {
                        case Audiometers.AudioScan:
                        case Audiometers.AudioScanIPlus2S2:
                        case Audiometers.AudioScanRA:
                        case Audiometers.AudioScanVerifierSystem:
                            TF.pictureBox1.Visible = false;
                            break;
                        case Audiometers.None:
                        default:
                            TF.pictureBox1.Visible = true;
                            break;
                    }
                    TF.micLevelTracker.Minimum = fms.InterCom.MicLevelMin;
                    TF.micLevelTracker.Maximum = fms.InterCom.MicLevelMax;
                }
                
                if (dms.InterCom.AllowToneStimulation != null)
                {
                    TF.checkBoxAllowStim.Checked = dms.InterCom.AllowToneStimulation.Value;
                }
                if (dms.InterCom.TalkbackOn != null)
                { 
                    TF.checkBoxTalkBack.Checked = dms.InterCom.TalkbackOn.Value;
                }

                // A change of microphone switches the image and loads the stored level of the
                // newly selected microphone, then reapplies the range.
                if (dms.InterCom.MicrophoneSelection != null)
                {
                    if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Headset)
                    {
                        TF.micLevelTracker.Value = fms.InterCom.MicLevelHeadset / 10.0f;
                        TF.pictureBox1.Image = StringResource._32_Headset;
                    }
                    else if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Desktop)
                    {
                        TF.micLevelTracker.Value = fms.InterCom.MicLevelTable / 10.0f;
                        TF.pictureBox1.Image = StringResource._32_Mic;
                    }
                    TF.micLevelTracker.Minimum = fms.InterCom.MicLevelMin;
                    TF.micLevelTracker.Maximum = fms.InterCom.MicLevelMax;
                }

                // A headset level change is applied only while the headset microphone is selected;
                // otherwise the tracker keeps the desktop level.
                if (dms.InterCom.MicLevelHeadset != null)
                {
                    if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Headset)
                    {
                        Int32 ValueHeadsetMicrophone = MeasurementSettingsHelper.GetValueHeadsetMicrophone(dms);
                        TF.micLevelTracker.Value = ValueHeadsetMicrophone;
                    }
                }

                // Desktop counterpart of the headset block: applied only while the desktop
                // microphone is selected.
                if (dms.InterCom.MicLevelTable != null)
                {
                    if (fms.InterCom.MicrophoneSelection == MicrophoneSelection.Desktop)
                    {
                        Int32 ValueDesktopMicrophone = MeasurementSettingsHelper.GetValueDesktopMicrophone(dms);
                        TF.micLevelTracker.Value = ValueDesktopMicrophone;
                    }
                }

                // A change of talk-forward level or of either transducer type reloads the slider
                // and re-evaluates the dialog's warnings.
                if (dms.InterCom.TalkForwardLevel != null || dms.MeasCond.TransType1 != null || dms.MeasCond.TransType2 != null)
                {
                    double ValueTalkforward = fms.InterCom.TalkForwardLevel / 10.0f;
                    TF.VolumeSliderValue = ValueTalkforward;
                    TF.UpdateWarnings(fms);
                }
                if (dms.InterCom.TalkbackLevel != null)
                {
                    Int32 ValueTalkback = MeasurementSettingsHelper.GetValueTalkback(dms);
                    TF.talkBackLevelTracker.Value = ValueTalkback;                    
                }
            }
        }

        /// <summary>
        /// Stores the full settings for later use by TalkForwardShown. The dialog should show when
        /// TalkForwardOn is set, unless the tray mode type is ShowTrayIcon and the tray mode is
        /// active; e.g. ShowTrayIcon with CurrentTrayMode true hides it.
        /// </summary>
        public void UpdateInterCom(IMeasurementSettings fullMeasSettings, IDeltaMeasurementSettings deltaMeasSettings, IRunningMode runningMode)
        {
            this._lastFullMeasSetting = fullMeasSettings;
            this.update = true;
            bool show = fullMeasSettings.InterCom.TalkForwardOn && (runningMode.TrayModeType != TrayModeType.ShowTrayIcon || !runningMode.CurrentTrayMode);

            // Acts only on a change, so after the user closes the dialog while showTF stays true,
            // later calls do not reopen it; that needs show to go false and back to true, or
            // TalkForwardShown set to true.
            if (this.showTF != show)
            {
                this.showTF = show;
                if (this.showTF)
                {
                    // CreateTFDialog already applies the full settings; the delta is applied again
                    // below.
                    this.CreateTFDialog(fullMeasSettings);
                }
                else
                {
                    if (this.TF != null)
                    {
                        this.update = false;
                        this.TF.Close();
                        this.TF = null;
                        this.update = true;
                    }
                }
            }

            // Re-pushes the allow-stimulus state on every call for any open dialog, including one
            // that already existed.
            if (this.TF != null)
            {
                if (_currentTM != TM.Fitting)
                    TF.HandleAllowStimulus(true);
                else
                    TF.HandleAllowStimulus(false);
            }            
            
            // Does nothing when no dialog is open or it is closing, because of the guard inside.
            ApplyMeasSettingsToGUI(fullMeasSettings, deltaMeasSettings);                                                      
        }

        /// <summary>
        /// Checks, if the start point is located inside the working area of any of the monitors the system uses
        /// </summary>
        /// <returns>true, if the start point is located inside the working area, false otherwise</returns>
        private bool IsInsideWorkingArea()
        {
            // An empty point is treated as outside, so CreateTFDialog falls back to the default.
            // The bounds are half-open: the right and bottom edges count as outside.
            if (this.talkForwardStartpoint.IsEmpty)
                return false;

            foreach (Screen screen in Screen.AllScreens)
            {
                if(this.talkForwardStartpoint.X >= screen.WorkingArea.X &&
                   this.talkForwardStartpoint.X < screen.WorkingArea.X + screen.WorkingArea.Width &&
                   this.talkForwardStartpoint.Y >= screen.WorkingArea.Y &&
                   this.talkForwardStartpoint.Y < screen.WorkingArea.Y + screen.WorkingArea.Height)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Builds and shows a new dialog. TFclosing is cleared only after all handlers are wired,
        /// just before the full refresh, which would otherwise be skipped.
        /// </summary>
        private void CreateTFDialog(IMeasurementSettings fullMeasSettings)
        {
            this.TF = new TalkForward();
            this.TF.StartPosition = FormStartPosition.Manual;

            // E.g. a location saved on a monitor that is no longer attached is replaced by (600,
            // 400).
            if (!this.IsInsideWorkingArea())
                    this.talkForwardStartpoint = this.defaultStartPoint;
            this.TF.Location = this.talkForwardStartpoint;

            // Every user action in the dialog is routed to a handler below that raises a CPCommand
            // event rather than changing settings directly.
            this.TF.checkBoxAllowStim.Click += new EventHandler(checkBoxAllowStim_Click);
            this.TF.checkBoxTalkBack.Click += new EventHandler(checkBoxTalkBack_Click);
            this.TF.micLevelTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(micLevelTracker_DeltaClicks);
            this.TF.talkBackLevelTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(talkBackLevelTracker_DeltaClicks);

            this.TF.VolumeSlider.PositionChange += new EventHandler(volumeSlider1_PositionChange);

            this.TF.FormClosing += new FormClosingEventHandler(talkover_FormClosing);
            this.TF.FormClosed += new FormClosedEventHandler(talkover_FormClosed);

            this.TF.checkBoxAllowStim.Checked = fullMeasSettings.InterCom.AllowToneStimulation;
            this.TF.checkBoxTalkBack.Checked = fullMeasSettings.InterCom.TalkbackOn;
            this.TF.micLevelTracker.Minimum = Convert.ToSingle(fullMeasSettings.InterCom.MicLevelMin);
            this.TF.micLevelTracker.Maximum = Convert.ToSingle(fullMeasSettings.InterCom.MicLevelMax);

            // Set VolumeSlider specs
            if (this._lastconfig != null)
            {
                // Slider limits, value, default and step come from the stored configuration, so
                // they are set only if UpdateControls ran first.
                ILevelAndEnable slider = this._lastconfig.PluginConfiguration.MonitoringAndLevels.TalkForward;
                this.TF.VolumeSlider.Set(slider.MinValue, slider.MaxValue, slider.Value, slider.DefaultValue, slider.StepSize, false);
                // Four labels at the ends and the thirds of the range, e.g. min 0 and max 90 gives
                // 0, 30, 60, 90.
                this.TF.SetSliderLabels(slider.MinValue, 
                                        slider.MinValue + (slider.MaxValue-slider.MinValue) / 3, 
                                        slider.MinValue + (slider.MaxValue - slider.MinValue) * 2 / 3, 
                                        slider.MaxValue);

                // The microphone tracker's click step follows the sensitivity setting of the
                // selected microphone; any selection other than Headset uses the desktop step.
                if (fullMeasSettings.InterCom.MicrophoneSelection == MicrophoneSelection.Headset)
                {
                    this.TF.micLevelTracker.ClickStep = this._lastconfig.PluginConfiguration.MonitoringAndLevels.HeadsetMicrophoneSensitivity.StepSize;
                }
                else
                {
                    this.TF.micLevelTracker.ClickStep = this._lastconfig.PluginConfiguration.MonitoringAndLevels.DesktopMicrophoneSensitivity.StepSize;
                }
            }

            TFclosing = false;
            ApplyMeasSettingsToGUI(fullMeasSettings);
            
            // Shown without an owner, and kept above other windows.
            this.TF.Visible = true;
            this.TF.TopMost = true;
        }

        private void checkBoxTalkBack_Click(object sender, EventArgs e)
        {
            // Sends the inverse of the box's Checked value as read in the Click handler, together
            // with the toggle command.
            bool reportedtoggle = !this.TF.checkBoxTalkBack.Checked;
            OnCommand("CPCommand", new CPCommandDescriptor(CPCommandID.ToggleTalkBack, reportedtoggle)); 
        }

        private void checkBoxAllowStim_Click(object sender, EventArgs e)
        {
            bool reportedtoggle = !this.TF.checkBoxAllowStim.Checked;
            OnCommand("CPCommand", new CPCommandDescriptor(CPCommandID.ToggleAllowToneStimulation, reportedtoggle));
        }

        private void volumeSlider1_PositionChange(object sender, EventArgs e)
        {            
            // The slider's value is sent as an integer talk-forward level.
            CPCommandDescriptor c = new CPCommandDescriptor(CPCommandID.SetTalkForwardLevel, Convert.ToInt32(((VolumeSlider)sender).Value));
            OnCommand("CPCommand", c);
        }

        private void micLevelTracker_DeltaClicks(object sender, int value)
        {
            // The integer from DeltaClicks is forwarded unchanged as the SetMicLevel argument.
            CPCommandDescriptor c = new CPCommandDescriptor(CPCommandID.SetMicLevel, value);
            OnCommand("CPCommand", c);
        }

        private void talkBackLevelTracker_DeltaClicks(object sender, int value)
        {
            CPCommandDescriptor c = new CPCommandDescriptor(CPCommandID.SetTalkbackLevel, value);
            OnCommand("CPCommand", c);
        }

        /// <summary>
        /// Runs after FormClosing. The ButtonList command is sent only when update is true, that
        /// is, when the user closed the dialog and not this class.
        /// </summary>
        private void talkover_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.TF = null;
            this.TFclosing = true;
            if (this.update)
            {
                CPCommandDescriptor c = new CPCommandDescriptor(CPCommandID.ButtonList, 0);
                OnCommand("CPCommand", c);
            }
        }

        private void talkover_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The command name is also passed as the tag, alongside the saved point.
            string commandName = "TalkForwardSetPosition";
            this.TFclosing = true;
            if (this.TF!=null)
            {
                // Saves the location so the next dialog opens in the same place, and reports it
                // with the TalkForwardSetPosition command.
                this.talkForwardStartpoint = this.TF.Location;
                OnCommand(commandName, commandName, talkForwardStartpoint);
            }    
        }

        #region Event

        // Defines the event
        public event CommandEventHandler Command;

        /// <summary>
        /// Each overload copies the event to a local variable before the null check, so handlers
        /// removed between the check and the call do not cause a null reference.
        /// </summary>
        protected void OnCommand(string commandName)
        {
            CommandEventHandler handler = this.Command;
            if (handler != null)
            {
                handler(this, new CommandEventArgs(commandName));
            }
        }

        protected void OnCommand(string commandName, CPCommandDescriptor tag)
        {
            CommandEventHandler handler = this.Command;
            if (handler != null)
            {
                handler(this, new CommandEventArgs(commandName, tag));
            }
        }

        protected void OnCommand(string commandName, string tag, System.Drawing.Point p)
        {
            CommandEventHandler handler = this.Command;
            if (handler != null)
            {
                handler(this, new CommandEventArgs(commandName, tag, p));
            }
        }

        /// <summary>
        /// Backing field for Instance; cleared only by the Instance setter.
        /// </summary>
        private static TalkForwardHandler _talkForwardHandler;


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the dialog and the event container when disposing is true, then the base
        /// component. The trace lines mark the start and end.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteInfo("Disposing TalkForwardHandler BEGIN");
            if (disposing)
            {
                OdsTrace.Instance.WriteInfo("Disposing ... - BEGIN");
                if (this.TF != null)
                {
                    this.TF.Dispose();
                    this.TF = null;
                }

                if (this.eventContainer != null)
                {
                    eventContainer.Dispose();
                    eventContainer = null;
                }
            }

            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo("Disposing TalkForwardHandler - END");
        }

        #endregion
    }
}
