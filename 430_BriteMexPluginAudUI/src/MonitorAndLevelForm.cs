/*
 * A control-panel form for audiometry. It shows level knobs (ArcTrackers) for the two monitor
 * channels, talkback, the desktop or headset microphone and speech sources A and B, plus on/off
 * check boxes for the monitors and talkback. User clicks never change these controls directly;
 * each click is turned into a CPCommandDescriptor and raised through the Command event. The
 * controls change only when a caller pushes settings back through one of the two UpdateControl
 * overloads. The configuration overload must run first, because it stores the configuration that
 * the measurement-settings overload reads and sets the knob ranges before any values are written.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriteMex.MeasureControl;

using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

using CPCommandDescriptor = BriteMex.Plugin.Aud.CPCommandDescriptor;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This form is used to handle the control panel buttons in audiometry.
    /// </summary>
    public class MonitorAndLevelForm : MeasureForm
    {
        /// <summary>
        /// Stored by UpdateControl(IConfiguration), even when the argument is null.
        /// UpdateControl(measSettings, deltaMeasSettings) reads its RuntimeState without a null
        /// check, so this field must be set to a non-null configuration before that overload runs.
        /// </summary>
        private IConfiguration config;

        /// <summary>
        /// The measurementSettings argument is cast to IDeltaMeasurementSettings, so the object
        /// passed must implement both interfaces or the cast throws InvalidCastException. Because
        /// the same object serves as both the full and the delta settings, every value it reports
        /// as new is applied to the controls at startup.
        /// </summary>
        public MonitorAndLevelForm(IConfiguration configuration, IMeasurementSettings measurementSettings)
        : base()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();

            // Install the event handlers for the check boxes
            channel1CheckBox.Click += new EventHandler(this.channel1CheckBox_Click);
            channel2CheckBox.Click += new EventHandler(this.channel2CheckBox_Click);
            talkbackCheckBox.Click += new EventHandler(this.talkbackCheckBox_Click);

            // Install the event handlers for the ArcTrackers
            this.channel1ArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.channel1ArcTracker_DeltaClicks);
            this.channel2ArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.channel2ArcTracker_DeltaClicks);
            this.talkbackArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.talkbackArcTracker_DeltaClicks);
            this.desktopMicArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.desktopMicArcTracker_DeltaClicks);
            this.headsetMicArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.headsetMicArcTracker_DeltaClicks);
            this.sourceAArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.sourceAArcTracker_DeltaClicks);
            this.sourceBArcTracker.DeltaClicks += new ArcTracker.DeltaChangedHandler(this.sourceBArcTracker_DeltaClicks);

            // Runs before the measurement-settings update so that config is set and the tracker
            // Minimum and Maximum limits are in place before that update writes tracker values.
            this.UpdateControl(configuration);
            this.UpdateControl(measurementSettings, (IDeltaMeasurementSettings)measurementSettings);
        }

        /// <summary>
        /// Event raised whenever user interacts with measurement settings GUI in this form
        /// </summary>
        public event EventHandler<Plugin.EventArgs<CPCommandDescriptor>> Command;

        #region Event Handlers
        /// <summary>
        /// Handles Check boxes for channels
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void channel1CheckBox_Click(object sender, EventArgs e)
        {
            // The check boxes have AutoCheck turned off, so a click does not toggle the box. The
            // command instead carries the requested state as the negation of the current one: for
            // example, clicking an unchecked CH1 box sends MonitorControl with true. The box only
            // shows checked once UpdateControl later receives the new monitor-on value.
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.MonitorControl, !this.channel1CheckBox.Checked, Channel.CH1)));
            }
        }

        /// <summary>
        /// Same pattern as the CH1 box, but requests the negated monitor state for CH2.
        /// </summary>
        private void channel2CheckBox_Click(object sender, EventArgs e)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.MonitorControl, !this.channel2CheckBox.Checked, Channel.CH2)));
            }
        }

        /// <summary>
        /// Handles ArcTracker scrolling and clicking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private void channel1ArcTracker_DeltaClicks(object sender, int value)
        {
            // The tracker's int argument is passed on unchanged as a relative step count for
            // MonitorLevel on CH1. The tracker's own Value is not changed here; it is refreshed
            // later from the settings in UpdateControl.
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.MonitorLevel, value, Channel.CH1)));
            }
        }

        private void channel2ArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.MonitorLevel, value, Channel.CH2)));
            }
        }

        /// <summary>
        /// Talkback is not tied to a channel, so the descriptor is given null where the monitor
        /// commands pass a Channel.
        /// </summary>
        private void talkbackArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.TalkbackLevel, value, null)));
            }
        }

        /// <summary>
        /// The desktop and headset microphone trackers are never both visible (see
        /// UpdateMicVisibility), so the user can only click the one for the selected microphone.
        /// </summary>
        private void desktopMicArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.DesktopMicLevel, value, null)));
            }
        }

        /// <summary>
        /// Headset counterpart of the desktop microphone handler. It sends HeadsetMicLevel with no
        /// channel.
        /// </summary>
        private void headsetMicArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.HeadsetMicLevel, value, null)));
            }
        }

        /// <summary>
        /// The source A and B trackers are disabled through DisableSourceAB outside speech tests,
        /// and also when WAV word lists are in use.
        /// </summary>
        private void sourceAArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.SourceALevel, value, null)));
            }
        }

        private void sourceBArcTracker_DeltaClicks(object sender, int value)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.SourceBLevel, value, null)));
            }
        }

        /// <summary>
        /// Follows the same negation rule as the monitor boxes: the command asks for the opposite
        /// of the talkback box's current Checked state.
        /// </summary>
        private void talkbackCheckBox_Click(object sender, EventArgs e)
        {
            if (this.Command != null)
            {
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>
                    (new CPCommandDescriptor(CPCommandID.TalkbackOn, !talkbackCheckBox.Checked, null)));
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Setup graphical elements to always display desired mic regardless of active state.
        /// </summary>
        /// <param name="microphoneSelection"></param>
        private void UpdateMicVisibility(MicrophoneSelection microphoneSelection)
        {
            // Exactly one microphone tracker is left visible, and it is brought to the front of
            // the z-order so it draws above any control in the same place. Any selection other
            // than Desktop or Headset throws, both here and for a value read from the
            // configuration.
            switch (microphoneSelection)
            {
                case MicrophoneSelection.Desktop:
                    this.headsetMicArcTracker.Visible = false;
                    this.desktopMicArcTracker.Visible = true;
                    this.desktopMicArcTracker.BringToFront();
                    break;
                case MicrophoneSelection.Headset:
                    this.headsetMicArcTracker.Visible = true;
                    this.headsetMicArcTracker.BringToFront();
                    this.desktopMicArcTracker.Visible = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "Unsupported Microphone Selection : {0}", microphoneSelection)); 
            }
        }

        /// <summary>
        /// Sets the limits on the Headset and Desktop Microphone ArcTrackers using the values from the IMeasurementSettings
        /// </summary>
        /// <param name="measSettings"></param>
        private void updateMicLimitsFromMeasurementSettings(IMeasurementSettings measSettings)
        {
            // Both microphone trackers share the InterCom minimum and maximum, so switching
            // between them needs no separate limits. These limits are refreshed when the
            // microphone selection or the audiometer changes.
            this.headsetMicArcTracker.Minimum  = measSettings.InterCom.MicLevelMin;
            this.headsetMicArcTracker.Maximum  = measSettings.InterCom.MicLevelMax;
            this.desktopMicArcTracker.Minimum  = measSettings.InterCom.MicLevelMin;
            this.desktopMicArcTracker.Maximum  = measSettings.InterCom.MicLevelMax;
        }
        #endregion
        #region IControlUpdate Members
        /// <summary>
        /// Update the controls using the new KeysMeasurementSettings container
        /// </summary>
        /// <param name="measSettings">
        ///     measSettings
        /// </param>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Debug.Assert only acts in debug builds. In release builds the if below skips the
            // whole update without error when either argument is null.
            Debug.Assert(measSettings != null);
            Debug.Assert(deltaMeasSettings != null);
            if (measSettings != null && deltaMeasSettings != null)
            {
                // Monitor      
                if (MeasurementSettingsHelper.NewValueMonitorChannel(deltaMeasSettings, Channel.CH1))
                {
                    // Every block follows the same pattern: a NewValue helper checks whether the
                    // delta carries a change for that item, and only then is the value read and
                    // written. Controls with no change keep their current state. Update() repaints
                    // the tracker at once instead of waiting for the next paint cycle.
                    int ch1MonitorLevel = MeasurementSettingsHelper.GetValueMonitorChannel(deltaMeasSettings, Channel.CH1);
                    this.channel1ArcTracker.Value = ch1MonitorLevel;
                    this.channel1ArcTracker.Update();
                }
                if (MeasurementSettingsHelper.NewValueMonitorChannel(deltaMeasSettings, Channel.CH2))
                {
                    int ch2MonitorLevel = MeasurementSettingsHelper.GetValueMonitorChannel(deltaMeasSettings, Channel.CH2);
                    this.channel2ArcTracker.Value = ch2MonitorLevel;
                    this.channel2ArcTracker.Update();
                }
                // Intercom
                if (MeasurementSettingsHelper.NewValueTalkback(deltaMeasSettings))
                {
                    int talkbackLevel = MeasurementSettingsHelper.GetValueTalkback(deltaMeasSettings);
                    this.talkbackArcTracker.Value = talkbackLevel;
                    this.talkbackArcTracker.Update();
                }
                if (MeasurementSettingsHelper.NewValueHeadsetMicrophone(deltaMeasSettings))
                {
                    int headsetMicLevel = MeasurementSettingsHelper.GetValueHeadsetMicrophone(deltaMeasSettings);
                    this.headsetMicArcTracker.Value = headsetMicLevel;
                    this.headsetMicArcTracker.Update();
                }
                if (MeasurementSettingsHelper.NewValueDesktopMicrophone(deltaMeasSettings))
                {
                    int desktopMicLevel = MeasurementSettingsHelper.GetValueDesktopMicrophone(deltaMeasSettings);
                    this.desktopMicArcTracker.Value = desktopMicLevel;
                    this.desktopMicArcTracker.Update();
                }

                if (MeasurementSettingsHelper.NewValueMicrophoneSelection(deltaMeasSettings))
                {
                    // The limits are set before the visibility switch, so the tracker that becomes
                    // visible already has the current InterCom range.
                    this.updateMicLimitsFromMeasurementSettings(measSettings);
                    this.UpdateMicVisibility(measSettings.InterCom.MicrophoneSelection);
                }

                // If the Audiogram standard has been changed, the KeysMeasurementSettings may have changed.
                // Need to update the measSettings again to make them visible.
                if (deltaMeasSettings.Audiometer.HasValue)
                {
                    // A change of audiometer can change the InterCom limits even when the
                    // microphone selection did not change, so the limits are re-read here as well.
                    this.updateMicLimitsFromMeasurementSettings(measSettings);
                }

                // Handle SourceAB and Speech
                bool speechTest = (this.config.RuntimeState.CurrentTM == TM.Speech);
                // Both flags are computed, but the enabled state of source A and B is only
                // re-evaluated during a speech test. Outside speech, the trackers stay in whatever
                // state UpdateControl(IConfiguration) left them.
                bool newSoundSource = MeasurementSettingsHelper.NewValueSoundSourceSelection(deltaMeasSettings);
                bool newUsingWordLists = MeasurementSettingsHelper.NewValueUsingWordLists(deltaMeasSettings);
                if (speechTest && (newSoundSource || newUsingWordLists))
                {
                    // Uses the measSettings passed in, unlike the parameterless overload, which
                    // fetches settings from AudService.
                    this.EnableOrDisableSourceAB(measSettings);
                }
                // The source A and B values are written even while their trackers are disabled, so
                // they show the current level once enabled again.
                if (MeasurementSettingsHelper.NewValueSourceA(deltaMeasSettings))
                {
                    int sourceA = MeasurementSettingsHelper.GetValueSourceA(deltaMeasSettings);
                    this.sourceAArcTracker.Value = sourceA;
                    this.sourceAArcTracker.Update();
                }
                if (MeasurementSettingsHelper.NewValueSourceB(deltaMeasSettings))
                {
                    int sourceB = MeasurementSettingsHelper.GetValueSourceB(deltaMeasSettings);
                    this.sourceBArcTracker.Value = sourceB;
                    this.sourceBArcTracker.Update();
                }

                // Monitors           
                if (MeasurementSettingsHelper.NewValueMonitorOnChannel(deltaMeasSettings, Channel.CH1))
                {
                    // Setting Checked in code does not raise Click, and the form only listens to
                    // Click. Pushing settings back into the boxes therefore never raises Command
                    // again.
                    this.channel1CheckBox.Checked = MeasurementSettingsHelper.GetValueMonitorOnChannel(deltaMeasSettings, Channel.CH1);
                }
                if (MeasurementSettingsHelper.NewValueMonitorOnChannel(deltaMeasSettings, Channel.CH2))
                {
                    this.channel2CheckBox.Checked = MeasurementSettingsHelper.GetValueMonitorOnChannel(deltaMeasSettings, Channel.CH2);
                }
                // Intercom
                if (MeasurementSettingsHelper.NewValueTalkbackOn(deltaMeasSettings))
                {
                    this.talkbackCheckBox.Checked = MeasurementSettingsHelper.GetValueTalkbackOn(deltaMeasSettings);
                }                               
                
                // The channel labels are only recomputed when a signal type or input channel of
                // either channel changes in the delta.
                if (deltaMeasSettings.MeasCond.SignalType1.HasValue
                    || deltaMeasSettings.MeasCond.SignalType2.HasValue
                    || deltaMeasSettings.MeasCond.InputChannelNo1.HasValue
                    || deltaMeasSettings.MeasCond.InputChannelNo2.HasValue)
                {
                    // For these four audiometer models, CH1 is labelled as the stimulus and CH2 as
                    // Mask or Stim2. Every other model keeps the plain CH1 and CH2 labels.
                    if (this.config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.AC40
                        || this.config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.AC40V2
                        || this.config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.OB922
                        || this.config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.OB922V2)
                    {       
                        //Show CH1 as stim button.
                        this.channel1Label.Text = StringResource.Stim;                        
                        
                        //Update Ch2 text according to its signal setting...Stim 2, Mask or CH2
                        if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.CH2))
                        {
                            // The CH2 label is only rewritten when the CH2 signal itself is new. A
                            // change that only affects the input channels leaves the CH2 label as
                            // it was.
                            this.channel2Label.Text = MeasCondHelper.IsMasking(measSettings.MeasCond, measSettings.TonePoint) 
                                                      ? StringResource.Mask : StringResource.Stim2;
                        }
                    }
                    else
                    {
                        // Both labels are reset on each qualifying change, which undoes any Stim,
                        // Mask or Stim2 text set earlier.
                        this.channel1Label.Text = StringResource.CH1;
                        this.channel2Label.Text = StringResource.CH2;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the control from a configuration container
        /// </summary>
        /// <param name="configParam"></param>
        public void UpdateControl(IConfiguration configParam)
        {
            // The field is assigned before the null check, so a null argument also clears the
            // stored configuration.
            this.config = configParam;

            if (configParam == null)
            {
                return;
            }

            // Enable or disable SourceAB depending on measurement type and speech template
            if (configParam.RuntimeState.CurrentTM == TM.Speech)
            {
                // In a speech test, the parameterless overload decides whether sources A and B are
                // enabled, using settings fetched from AudService. Every other test type disables
                // them outright.
                this.EnableOrDisableSourceAB();
            }
            else
            {
                this.DisableSourceAB();
            }

            // The channel ranges depend on speech versus tone, through GetConfigLevel. The
            // talkback range comes directly from the MonitoringAndLevels section.
            IMonitoringAndLevels ml = configParam.PluginConfiguration.MonitoringAndLevels;
            ILevel channel1Level = this.GetConfigLevel(configParam, Channel.CH1);
            ILevel channel2Level = this.GetConfigLevel(configParam, Channel.CH2);

            this.channel1ArcTracker.Minimum = channel1Level.MinValue;
            this.channel1ArcTracker.Maximum = channel1Level.MaxValue;
            this.channel2ArcTracker.Minimum = channel2Level.MinValue;
            this.channel2ArcTracker.Maximum = channel2Level.MaxValue;
            this.talkbackArcTracker.Minimum = ml.Talkback.MinValue;
            this.talkbackArcTracker.Maximum = ml.Talkback.MaxValue;
            
            // The source A and B ranges follow the sound source in the speech measurement
            // settings. An unlisted source falls to the default branch and leaves the previous
            // limits unchanged.
            switch (configParam.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.CDIMPORTSFS:
                    this.sourceAArcTracker.Minimum = ml.CDSourceLevels.SourceA.MinValue;
                    this.sourceAArcTracker.Maximum = ml.CDSourceLevels.SourceA.MaxValue;
                    this.sourceBArcTracker.Minimum = ml.CDSourceLevels.SourceB.MinValue;
                    this.sourceBArcTracker.Maximum = ml.CDSourceLevels.SourceB.MaxValue;
                    break;
                case SoundSource.WAV:
                    this.sourceAArcTracker.Minimum = ml.FileSourceLevels.SourceA.MinValue;
                    this.sourceAArcTracker.Maximum = ml.FileSourceLevels.SourceA.MaxValue;
                    this.sourceBArcTracker.Minimum = ml.FileSourceLevels.SourceB.MinValue;
                    this.sourceBArcTracker.Maximum = ml.FileSourceLevels.SourceB.MaxValue;
                    break;
                case SoundSource.LINEINSFS:
                    this.sourceAArcTracker.Minimum = ml.LineInSourceLevels.SourceA.MinValue;
                    this.sourceAArcTracker.Maximum = ml.LineInSourceLevels.SourceA.MaxValue;
                    this.sourceBArcTracker.Minimum = ml.LineInSourceLevels.SourceB.MinValue;
                    this.sourceBArcTracker.Maximum = ml.LineInSourceLevels.SourceB.MaxValue;
                    break;
                default:
                    break;
            }
            
            // Mic visibility here comes from the general measurement settings. In the delta update
            // it comes from InterCom; both paths go through UpdateMicVisibility and throw on an
            // unsupported selection.
            this.UpdateMicVisibility(configParam.GeneralMeasurementSettings.MicrophoneSelection);

        }
        /// <summary>
        /// Get the monitor and level entry from the configuration that corresponds to a certain channel
        /// </summary>
        /// <param name="configParam"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        private ILevel GetConfigLevel(IConfiguration configParam, Channel channel)
        {
            // Chooses one of four entries from the speech flag and the channel. For example, CH2
            // in a tone test reaches the final else and returns MonitoringChannel2Tone. Any
            // channel other than CH1 or CH2 also reaches that else, whatever the test type.
            bool speech = configParam.RuntimeState.CurrentTM.IsSpeechTest();

            if ((channel == Channel.CH1) && (speech))
            {
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Speech;
            }
            else if ((channel == Channel.CH2) && (speech))
            {
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Speech;
            }
            else if ((channel == Channel.CH1) && (!speech))
            {
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Tone;
            }
            else
            {
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Tone;
            }
        }

        /// <summary>
        /// Enable or diable source A and B depending on measurement speech test and speech templates
        /// </summary>
        /// <param name="ms">
        /// Measurement settings holding the sound source selection.
        /// </param>
        private void EnableOrDisableSourceAB(IMeasurementSettings ms)
        {
            // CD and line-in sources always enable A and B. WAV enables them only when word lists
            // are not in use. Any other source throws ArgumentOutOfRangeException.
            switch (ms.MeasCond.SoundSourceSelection)
            {
                case SoundSource.CDIMPORTSFS:
                case SoundSource.LINEINSFS:
                    this.EnableSourceAB();
                    break;
                case SoundSource.WAV:
                    if (ms.UsingWordLists)
                    {
                        // Word lists are in use so disable SourceAB controls
                        this.DisableSourceAB();
                    }
                    else
                    {
                        this.EnableSourceAB();
                    }
                    break;                    
                default:
                    throw new ArgumentOutOfRangeException("Unknown SoundSource: " + ms.MeasCond.SoundSourceSelection);
            }
        }

        /// <summary>
        /// Enable or diable source A and B depending on measurement speech test and speech templates
        /// </summary>
        private void EnableOrDisableSourceAB()
        {
            // Fetches the current measurement settings from the AudService singleton's audiometer,
            // because the configuration overload has no measurement settings of its own to pass.
            IMeasurementSettings keys = AudService.Instance.Audiometer.GetMeasurementSettings();
            this.EnableOrDisableSourceAB(keys);
        }
        
        /// <summary>
        /// Update GUI elements to enable Source A and B buttons
        /// </summary>
        private void EnableSourceAB()
        {
            this.sourceAArcTracker.Enable();
            this.sourceBArcTracker.Enable();    
            // The chained assignment sets both labels' Enabled to true, matching the trackers
            // above.
            this.sourceALabel.Enabled = this.sourceBLabel.Enabled = true;
        }

        /// <summary>
        /// Update GUI elements to disable Source A and B buttons
        /// </summary>
        private void DisableSourceAB()
        {
            // The counterpart of EnableSourceAB: it disables both trackers and greys out both
            // labels.
            this.sourceAArcTracker.Disable();
            this.sourceBArcTracker.Disable();
            this.sourceALabel.Enabled = this.sourceBLabel.Enabled = false;
        }
        #endregion
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Follows the standard dispose pattern: components is only disposed during an explicit
            // Dispose and only when it exists, and the base form is always disposed.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorAndLevelForm));
            this.monitorLabel = new System.Windows.Forms.Label();
            this.talkbackLabel = new System.Windows.Forms.Label();
            this.channel2Label = new System.Windows.Forms.Label();
            this.sourceBLabel = new System.Windows.Forms.Label();
            this.channel1Label = new System.Windows.Forms.Label();
            this.sourceALabel = new System.Windows.Forms.Label();
            this.micLabel = new System.Windows.Forms.Label();
            this.levelLabel = new System.Windows.Forms.Label();
            this.talkbackCheckBox = new ControlPanelCheckBox();
            this.channel2CheckBox = new ControlPanelCheckBox();
            this.channel1CheckBox = new ControlPanelCheckBox();
            this.headsetMicArcTracker = new ArcTracker();
            this.talkbackArcTracker = new ArcTracker();
            this.channel2ArcTracker = new ArcTracker();
            this.channel1ArcTracker = new ArcTracker();
            this.sourceBArcTracker = new ArcTracker();
            this.sourceAArcTracker = new ArcTracker();
            this.desktopMicArcTracker = new ArcTracker();
            this.SuspendLayout();
            //
            // monitorLabel
            //
            resources.ApplyResources(this.monitorLabel, "monitorLabel");
            this.monitorLabel.Name = "monitorLabel";
            //
            // talkbackLabel
            //
            resources.ApplyResources(this.talkbackLabel, "talkbackLabel");
            this.talkbackLabel.Name = "talkbackLabel";
            //
            // channel2Label
            //
            resources.ApplyResources(this.channel2Label, "channel2Label");
            this.channel2Label.Name = "channel2Label";
            //
            // sourceBLabel
            //
            resources.ApplyResources(this.sourceBLabel, "sourceBLabel");
            this.sourceBLabel.Name = "sourceBLabel";
            //
            // channel1Label
            //
            resources.ApplyResources(this.channel1Label, "channel1Label");
            this.channel1Label.Name = "channel1Label";
            //
            // sourceALabel
            //
            resources.ApplyResources(this.sourceALabel, "sourceALabel");
            this.sourceALabel.Name = "sourceALabel";
            //
            // micLabel
            //
            resources.ApplyResources(this.micLabel, "micLabel");
            this.micLabel.Name = "micLabel";
            //
            // levelLabel
            //
            resources.ApplyResources(this.levelLabel, "levelLabel");
            this.levelLabel.Name = "levelLabel";
            //
            // talkbackCheckBox
            //
            this.talkbackCheckBox.AutoCheck = false;
            resources.ApplyResources(this.talkbackCheckBox, "talkbackCheckBox");
            this.talkbackCheckBox.Name = "talkbackCheckBox";
            this.talkbackCheckBox.UseVisualStyleBackColor = true;
            //
            // channel2CheckBox
            //
            this.channel2CheckBox.AutoCheck = false;
            resources.ApplyResources(this.channel2CheckBox, "channel2CheckBox");
            this.channel2CheckBox.Name = "channel2CheckBox";
            this.channel2CheckBox.UseVisualStyleBackColor = true;
            //
            // channel1CheckBox
            //
            this.channel1CheckBox.AutoCheck = false;
            resources.ApplyResources(this.channel1CheckBox, "channel1CheckBox");
            this.channel1CheckBox.Name = "channel1CheckBox";
            this.channel1CheckBox.UseVisualStyleBackColor = true;
            //
            // headsetMicArcTracker
            //
            resources.ApplyResources(this.headsetMicArcTracker, "headsetMicArcTracker");
            this.headsetMicArcTracker.LinkValueAndClick = false;
            this.headsetMicArcTracker.Name = "headsetMicArcTracker";
            this.headsetMicArcTracker.TabStop = false;
            this.headsetMicArcTracker.Value = 0.6f;
            //
            // talkbackArcTracker
            //
            this.talkbackArcTracker.LinkValueAndClick = false;
            resources.ApplyResources(this.talkbackArcTracker, "talkbackArcTracker");
            this.talkbackArcTracker.Name = "talkbackArcTracker";
            this.talkbackArcTracker.TabStop = false;
            this.talkbackArcTracker.Value = 0.6F;
            //
            // channel2ArcTracker
            //
            this.channel2ArcTracker.LinkValueAndClick = false;
            resources.ApplyResources(this.channel2ArcTracker, "channel2ArcTracker");
            this.channel2ArcTracker.Name = "channel2ArcTracker";
            this.channel2ArcTracker.TabStop = false;
            this.channel2ArcTracker.Value = 0.6F;
            //
            // channel1ArcTracker
            //
            this.channel1ArcTracker.LinkValueAndClick = false;
            resources.ApplyResources(this.channel1ArcTracker, "channel1ArcTracker");
            this.channel1ArcTracker.Maximum = 10F;
            this.channel1ArcTracker.Name = "channel1ArcTracker";
            this.channel1ArcTracker.TabStop = false;
            this.channel1ArcTracker.Value = 0.6F;
            //
            // sourceBArcTracker
            //
            resources.ApplyResources(this.sourceBArcTracker, "sourceBArcTracker");
            this.sourceBArcTracker.LinkValueAndClick = false;
            this.sourceBArcTracker.Name = "sourceBArcTracker";
            this.sourceBArcTracker.TabStop = false;
            this.sourceBArcTracker.Value = 0.6F;
            //
            // sourceAArcTracker
            //
            resources.ApplyResources(this.sourceAArcTracker, "sourceAArcTracker");
            this.sourceAArcTracker.LinkValueAndClick = false;
            this.sourceAArcTracker.Name = "sourceAArcTracker";
            this.sourceAArcTracker.TabStop = false;
            this.sourceAArcTracker.Value = 0.6F;
            // 
            // desktopMicArcTracker
            // 
            resources.ApplyResources(this.desktopMicArcTracker, "desktopMicArcTracker");
            this.desktopMicArcTracker.LinkValueAndClick = false;
            this.desktopMicArcTracker.Name = "desktopMicArcTracker";
            this.desktopMicArcTracker.TabStop = false;
            this.desktopMicArcTracker.Value = 0.6f;
            //
            // MonitorAndLevelForm
            //
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.talkbackCheckBox);
            this.Controls.Add(this.channel2CheckBox);
            this.Controls.Add(this.channel1CheckBox);
            this.Controls.Add(this.headsetMicArcTracker);
            this.Controls.Add(this.talkbackArcTracker);
            this.Controls.Add(this.channel2ArcTracker);
            this.Controls.Add(this.channel1ArcTracker);
            this.Controls.Add(this.monitorLabel);
            this.Controls.Add(this.sourceBArcTracker);
            this.Controls.Add(this.sourceAArcTracker);
            this.Controls.Add(this.talkbackLabel);
            this.Controls.Add(this.channel2Label);
            this.Controls.Add(this.sourceBLabel);
            this.Controls.Add(this.channel1Label);
            this.Controls.Add(this.sourceALabel);
            this.Controls.Add(this.micLabel);
            this.Controls.Add(this.levelLabel);
            this.Controls.Add(this.desktopMicArcTracker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorAndLevelForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private Label monitorLabel;
        private Label talkbackLabel;
        /// <summary>
        /// channel1Label and channel2Label are the only labels whose Text is rewritten at runtime,
        /// with the Stim, Mask, Stim2, CH1 or CH2 strings. The other labels keep their resource
        /// text.
        /// </summary>
        private Label channel2Label;
        private Label sourceBLabel;
        private Label channel1Label;
        private Label sourceALabel;
        private Label micLabel;
        private Label levelLabel;
        /// <summary>
        /// The two microphone trackers share one range, and only the tracker for the selected
        /// microphone is visible.
        /// </summary>
        private ArcTracker desktopMicArcTracker;
        private ArcTracker headsetMicArcTracker;
        /// <summary>
        /// These boxes have AutoCheck set to false, so their Checked state is driven only by
        /// UpdateControl.
        /// </summary>
        private ControlPanelCheckBox channel1CheckBox;
        private ControlPanelCheckBox channel2CheckBox;
        private ControlPanelCheckBox talkbackCheckBox;
        /// <summary>
        /// Disposed in Dispose only when not null.
        /// </summary>
        private IContainer components;
        private ArcTracker talkbackArcTracker;
        private ArcTracker channel2ArcTracker;
        /// <summary>
        /// The channel trackers' ranges come from the speech or tone monitoring entry selected in
        /// GetConfigLevel.
        /// </summary>
        private ArcTracker channel1ArcTracker;
        private ArcTracker sourceBArcTracker;
        /// <summary>
        /// The source A and B trackers take their ranges from the CD, file or line-in levels, and
        /// are enabled only for speech tests.
        /// </summary>
        private ArcTracker sourceAArcTracker;
        #endregion
    }
}
