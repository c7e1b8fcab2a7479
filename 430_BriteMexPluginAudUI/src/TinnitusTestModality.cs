/*
 * Builds and drives the tinnitus test screen, with a WPF audiometer panel docked at the top and a
 * WPF tinnitus view filling the rest, both fed from the configuration and audio device given to
 * the constructor. Panel button and spin events become measurement setting changes sent to the
 * device; the octave buttons instead compute a new frequency here and send a fresh settings
 * object. Settings coming back through UpdateControl refresh the view and enable each octave
 * button only while doubling or halving the pitch stays inside the transducer's range. On-screen
 * controls are re-evaluated whenever the device's connection changes or the configuration is
 * updated, and Dispose removes the connection handler again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
    public class TinnitusTestModality : MeasureFormControl
    {
        private IAudioDevice audiometer;
        private IConfiguration config;
        /// <summary>
        /// Taken from the view model of containsAudiometerPanel in the constructor; being readonly,
        /// it stays that same object for the life of the control.
        /// </summary>
        public readonly IAudiometerPanelTinnitus           AudiometerPanel;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private WPFHostView<WpfTinnitusView> tinnitusView;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel containsView;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;

        public TinnitusTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            // Must run first, because containsView and containsAudiometerPanel are created in
            // InitializeComponent and used in the lines below.
            InitializeComponent();
            this.config = config;
            this.audiometer = audiometer;

            tinnitusView = new WPFHostView<WpfTinnitusView>(audiometer, config) { Dock = DockStyle.Fill };
            ((IMeasurementDevice)audiometer).ConnectedChanged += new EventHandler(audiometer_ConnectedChanged);

            // The cast throws InvalidCastException if the hosted panel's view model does not
            // implement IAudiometerPanelTinnitus.
            AudiometerPanel = (IAudiometerPanelTinnitus)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsTinnitusToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);
            containsAudiometerPanel.Dock = DockStyle.Top;
            containsView.Controls.Add(tinnitusView);
            // Needs AudiometerPanel and config to be set already, since ShowHideOnScreenControls
            // reads both; config must be non-null here because its GeneralViewOptions is
            // dereferenced.
            ShowHideOnScreenControls();
            // The tone spin arrows step the left channel frequency through the device rather than
            // through AdjustFrequency.
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDownFreqency_IncreaseEvent, SpinUpDownId.Tone, true);
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDownFreqency_DecreaseEvent, SpinUpDownId.Tone, false);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonStimulate_MouseDown, ButtonId.Instant, ButtonMouseEventType.Down);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonStimulate_MouseUp, ButtonId.Instant, ButtonMouseEventType.Up);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonStimulate_MouseHover, ButtonId.Instant, ButtonEventType.MouseHover);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonStimulate_MouseLeave, ButtonId.Instant, ButtonEventType.MouseLeave);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonOctUp_Click, ButtonId.OctUp, ButtonEventType.Click);
            AudiometerPanel.AddButtonEventListener(this.AudPanelButtonOctDown_Click, ButtonId.OctDown, ButtonEventType.Click);
            // The left and right level spins share one pair of handlers, and both handlers change
            // only the left channel stimulus level.
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDown_DecreaseEvent, RightLeft.Left, false);
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDown_IncreaseEvent, RightLeft.Left, true);
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDown_DecreaseEvent, RightLeft.Right, false);
            AudiometerPanel.AddSpinUpDownEventListener(this.AudPanelSpinUpDown_IncreaseEvent, RightLeft.Right, true);
            // Created after all child controls are added, so SetHelp receives the complete
            // Controls collection.
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.Tinnitus, audiometer);
            testModalityHelpProvider.SetHelp(this.Controls);
        }

        /// <summary>
        /// Multiplies the current Freq1 by factor and sends only that frequency, plus a resolution
        /// when needed, to the device. Nothing happens while the left channel signal is noise.
        /// Convert.ToInt16 rounds half to even, so 1000 × 2 gives 2000, while 125 × 0.5 = 62.5
        /// gives 62; a product above 32767 throws OverflowException.
        /// </summary>
        void AdjustFrequency(double factor)
        {
            IMeasurementSettings measSettings;
            audiometer.GetMeasurementSettings(out measSettings);
            if (MeasurementSettingsHelper.GetValueSignal(measSettings, Channel.Left) == Signal.Noise)
            {
                return;
            }

            short newFreq = Convert.ToInt16(measSettings.TonePoint.Freq1 * factor);
            // Built fresh rather than copied from measSettings; only the frequency and possibly
            // the resolution are set on it below.
            var newSettings = new MeasurementSettings(false);

            // When the new frequency is more than 1 Hz from the nearest valid one at the current
            // resolution, a finer resolution is looked up first; a result of exactly 125 skips
            // this check.
            if (Math.Abs(measSettings.FindNearestValidFrequency(newFreq) - newFreq) > 1 && (newFreq != 125)) 
                newSettings.FrequencyResolution = GetFrequencyResolution(measSettings, newFreq);

            newSettings.TonePoint.Freq1 = newFreq;
            audiometer.SetMeasurementSettings(newSettings);
        }

        /// <summary>
        /// Works on a copy, so currentMs is left unchanged. It refines the resolution one step at a
        /// time via EnumUtil.GetFinerResolution until newFreq lies within 1 Hz of a valid frequency
        /// or the resolution equals Oct. If the copy already fits or is Oct, its resolution is
        /// returned unchanged; a null resolution that needs refining throws on .Value.
        /// </summary>
        FrequencyResolution? GetFrequencyResolution(IMeasurementSettings currentMs, short newFreq)
        {
            MeasurementSettings ms = new MeasurementSettings(currentMs);

            while (Math.Abs(ms.FindNearestValidFrequency(newFreq) - newFreq) > 1 && 
                (ms.FrequencyResolution != FrequencyResolution.Oct))
                ms.FrequencyResolution = EnumUtil.GetFinerResolution(ms.FrequencyResolution.Value);

            return ms.FrequencyResolution;
        }

        void AudPanelButtonOctUp_Click(object sender, System.EventArgs e)
        {
            AdjustFrequency(2);
        }

        void AudPanelButtonOctDown_Click(object sender, System.EventArgs e)
        {
            AdjustFrequency(0.5);
        }

        /// <summary>
        /// Hover and leave form a pair: when silence mode is configured, pointing at the Instant
        /// button turns silence off and moving away turns it back on.
        /// </summary>
        void AudPanelButtonStimulate_MouseLeave(object sender, System.EventArgs e)
        {
            if (this.config != null && this.config.GeneralViewOptions.OnScreenControls.ShowSilenceMode)
            {
                audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SilenceModeOn);
            }
        }

        void AudPanelButtonStimulate_MouseHover(object sender, System.EventArgs e)
        {
            if (this.config != null && this.config.GeneralViewOptions.OnScreenControls.ShowSilenceMode)
            {
                audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SilenceModeOff);
            }    
        }

        /// <summary>
        /// Unlike hover and leave, press and release toggle silence whatever the configuration
        /// says.
        /// </summary>
        void AudPanelButtonStimulate_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SilenceModeOn);
        }
        
        void AudPanelButtonStimulate_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SilenceModeOff);
        }

        /// <summary>
        /// Always steps the left channel frequency, matching the single-channel panel set in
        /// ShowHideOnScreenControls.
        /// </summary>
        void AudPanelSpinUpDownFreqency_IncreaseEvent(object sender, Plugin.EventArgs<bool> e)
        {
            audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.FreqencyLeftUp);
        }

        void AudPanelSpinUpDownFreqency_DecreaseEvent(object sender, Plugin.EventArgs<bool> e)
        {
            audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.FreqencyLeftDown);
        }

        /// <summary>
        /// With ArrowKeys.UpDown the increase arrow raises the left stimulus level; with any other
        /// setting the direction is reversed. The decrease handler below mirrors this.
        /// </summary>
        void AudPanelSpinUpDown_IncreaseEvent(object sender, Plugin.EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = this.config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.UpDown ?
                                                 MeasurementSettingsChange.StimulusLevelLeftUp :
                                                 MeasurementSettingsChange.StimulusLevelLeftDown;

            audiometer.ChangeMeasurementSetting(msChange);
        }

        void AudPanelSpinUpDown_DecreaseEvent(object sender, Plugin.EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = this.config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.UpDown ?
                                                 MeasurementSettingsChange.StimulusLevelLeftDown :
                                                 MeasurementSettingsChange.StimulusLevelLeftUp;
            audiometer.ChangeMeasurementSetting(msChange);
        }

        /// <summary>
        /// The getter reports the host's Visible flag; the setter passes the requested state to
        /// MeasurementPanelSlider.SlidePanel instead of setting Visible directly.
        /// </summary>
        public bool ShowMeasurementStatusPanel
        {
            get
            {
                return containsAudiometerPanel.Visible;
            }
            set
            {
                MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value);
            }
        }

        public IView TinnitusView
        {
            get
            {
                return this.tinnitusView;
            }
        }

        void audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            ShowHideOnScreenControls();
        }

        /// <summary>
        /// Controls appear only when the device is non-null, connected, controllable and not in
        /// manual entry, and the global ShowOnScreenControls option is on. That option is read from
        /// GeneralViewOptions.Instance, while the silence mode flag comes from this.config. The
        /// panel is always set to one channel, and the left, right and frequency silent-mode flags
        /// all follow ShowSilenceMode.
        /// </summary>
        void ShowHideOnScreenControls()
        {
            var showOnScreenControls = this.audiometer != null &&
                                       this.audiometer.Connected &&
                                       this.audiometer.DeviceCapabilities.CanBeControlled &&
                                       GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls &&
                                       !this.audiometer.ManualEntry;

            this.AudiometerPanel.TwoChannels = false;
            this.AudiometerPanel.ControlsVisible = showOnScreenControls;
            this.AudiometerPanel.LeftEnableSilentMode =
            this.AudiometerPanel.RightEnableSilentMode =
            this.AudiometerPanel.FrequencyEnableSilentMode = this.config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
        }

        /// <summary>
        /// Refreshes the view with the new configuration, then re-evaluates on-screen control
        /// visibility.
        /// </summary>
        public void UpdateControl(IConfiguration configParam)
        {
            this.tinnitusView.UpdateControl(configParam);
            this.ShowHideOnScreenControls();
        }

        /// <summary>
        /// Takes the configured maximum for the output transducer, or 8000 if it matches none of
        /// the listed cases, and caps it at measSettings.MaxFreq; for example, a Phone maximum of
        /// 8000 with MaxFreq 12500 gives 8000.
        /// </summary>
        int getMaxFrequency(IMeasurementSettings measSettings)
        {
            TransducerSelection transducer = measSettings.MeasCond.SignalOutput1.GetTransducer();
            int maxFreqDevice= 8000;

            switch (transducer)
            {
                case TransducerSelection.InsertPhone:
                    maxFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.InsertPhone.MaxValue; 
                    break;
                case TransducerSelection.Phone:
                    maxFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Phone.MaxValue;
                    break;
                case TransducerSelection.HfPhone:
                    maxFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.HF_Phone.MaxValue;
                    break;
                case TransducerSelection.BoneConductor:
                    maxFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Bone.MaxValue;
                    break;
                case TransducerSelection.Speaker:
                    maxFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Speaker.MaxValue;
                    break;
            }

            return Math.Min(maxFreqDevice, measSettings.MaxFreq); ;
        }

        /// <summary>
        /// Mirrors getMaxFrequency, defaulting to 125 and taking the larger of the transducer
        /// minimum and measSettings.MinFreq.
        /// </summary>
        int getMinFrequency(IMeasurementSettings measSettings)
        {
            TransducerSelection transducer = measSettings.MeasCond.SignalOutput1.GetTransducer();
            int minFreqDevice = 125;

            switch (transducer)
            {
                case TransducerSelection.InsertPhone:
                    minFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.InsertPhone.MinValue;
                    break;
                case TransducerSelection.Phone:
                    minFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Phone.MinValue;
                    break;
                case TransducerSelection.HfPhone:
                    minFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.HF_Phone.MinValue;
                    break;
                case TransducerSelection.BoneConductor:
                    minFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Bone.MinValue;
                    break;
                case TransducerSelection.Speaker:
                    minFreqDevice = this.config.GeneralMeasurementSettings.FrequencyRanges.Speaker.MinValue;
                    break;
            }

            return Math.Max(minFreqDevice, measSettings.MinFreq);
        }

        /// <summary>
        /// The view is always updated, but the octave buttons are re-checked only when the delta
        /// carries a frequency change.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings ,IDeltaMeasurementSettings deltaMeasSettings)
        {
            this.tinnitusView.UpdateControl(measSettings, deltaMeasSettings);

            if (deltaMeasSettings.TonePoint.Freq1.HasValue)
            {
                int pitch = measSettings.TonePoint.Freq1;
                int maxFrequency = this.getMaxFrequency(measSettings);
                int minFrequency = this.getMinFrequency(measSettings);

                // At pitch 4000 with a maximum of 8000, 8000 ≤ 8000 keeps Up enabled; at 6000,
                // 12000 exceeds 8000 and Up is disabled. Down at 250 with a minimum of 125 stays
                // enabled, since 125 ≥ 125.
                this.AudiometerPanel.EnableOrDisableButtonUp(pitch * 2 <= maxFrequency);
                this.AudiometerPanel.EnableOrDisableButtonDown(0.5 * pitch >= minFrequency);
            }
        }

        public void UpdateView(IAudioMeasurement audiogram)
        {
            tinnitusView.UpdateView(audiogram);
        }

        public void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
        {
            tinnitusView.UpdateReadonlyPartOfView(audiogram);
        }

        /// <summary>
        /// Unsubscribing from ConnectedChanged stops the device's event from keeping a reference to
        /// this control after it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((IMeasurementDevice)audiometer).ConnectedChanged -= audiometer_ConnectedChanged;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.containsView = new System.Windows.Forms.Panel();
            this.containsAudiometerPanel = new BriteMex.Plugin.Aud.UI.WpfHost<AudiometerPanelWpf>();
            this.SuspendLayout();
            // 
            // containsView
            // 
            this.containsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containsView.Location = new System.Drawing.Point(0, 85);
            this.containsView.Name = "containsView";
            this.containsView.Size = new System.Drawing.Size(748, 373);
            this.containsView.TabIndex = 3;
            // 
            // containsAudiometerPanel
            // 
            this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this.containsAudiometerPanel.Name = "containsAudiometerPanel";
            this.containsAudiometerPanel.Size = new System.Drawing.Size(748, 85);
            this.containsAudiometerPanel.TabIndex = 0;
            // 
            // TinnitusTestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.containsView);
            this.Controls.Add(this.containsAudiometerPanel);
            this.Name = "TinnitusTestModality";
            this.Size = new System.Drawing.Size(748, 458);
            this.ResumeLayout(false);

        }
    }
}
