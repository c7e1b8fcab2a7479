/*
 * Builds the Bekesy test screen: a WPF audiometer panel docked at the top and a WPF Bekesy view
 * filling the space below, both hosted in WinForms. The panel's spin up/down buttons become
 * MeasurementSettingsChange requests sent to the audio device. Left buttons drive the stimulus and
 * right buttons drive masking, with the direction set by the arrow-key setting and passed through
 * PossiblyFlip. Whether the on-screen controls are visible is worked out again at construction, on
 * every device connection change and in UpdateControl. Dispose detaches the device and panel
 * listeners that the constructor attaches.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.MeasureControl;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for BekesyTestModality.
    /// </summary>
    public class BekesyTestModality : MeasureFormControl
    {
        #region Designer Stuff

        private IContainer components;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private Panel containsView;

        #endregion

        /// <summary>
        /// The view model taken from the hosted WPF panel; handlers are registered on it and its
        /// visibility and silent-mode flags are set through it.
        /// </summary>
        public readonly IAudiometerPanelTone AudiometerPanel;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private IAudioDevice _audiometer;
        /// <summary>
        /// Set only in the constructor; the spin handlers and PossiblyFlip read its settings each
        /// time an event fires.
        /// </summary>
        private IConfiguration _config;
        private WPFHostView<WPFBekesyView> bekesyView;

        public BekesyTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            // Must run first: containsAudiometerPanel and containsView are created here and are
            // used by the lines below.
            InitializeComponent();
            bekesyView = new WPFHostView<WPFBekesyView>(audiometer, config) { Dock = DockStyle.Fill };

            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();

            _audiometer = audiometer;
            _config = config;
            // Keeps on-screen control visibility in step with the device; Dispose removes this
            // subscription.
            _audiometer.ConnectedChanged += new EventHandler(audiometer_ConnectedChanged);

            // A direct cast, so it throws InvalidCastException if the hosted panel's view model
            // does not implement IAudiometerPanelTone.
            AudiometerPanel = (IAudiometerPanelTone)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsToneToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);

            containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            containsView.Controls.Add(bekesyView);
            // Runs only after AudiometerPanel is assigned, because it writes to it.
            ShowHideOnScreenControls();

            // The frequency buttons map straight to Bekesy frequency changes and skip
            // PossiblyFlip; the bool is true for the increase handler and false for decrease.
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.LeftRightFrequency, true);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.LeftRightFrequency, false);

            // Each side gets one handler per direction; the same id and bool pairs must be passed
            // to RemoveSpinUpDownEventListener in Dispose.
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);

            // Created after bekesyView has joined containsView, so the Controls collection passed
            // to SetHelp holds both hosts with their children.
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.BEKESY, audiometer);
            testModalityHelpProvider.SetHelp(Controls);

            this.Scroll += new ScrollEventHandler(BekesyTestModality_Scroll);
        }

        /// <summary>
        /// Repaints both hosted views whenever the form scrolls.
        /// </summary>
        void BekesyTestModality_Scroll(object sender, ScrollEventArgs e)
        {
            bekesyView.Refresh();
            containsAudiometerPanel.Refresh();
        }

        /// <summary>
        /// With ArrowKeys.LeftAndRight a left increase means StimulusIncrease; any other arrow-key
        /// setting reverses it to StimulusDecrease. The result then goes through PossiblyFlip
        /// before being sent.
        /// </summary>
        private void SpinUpDownLeft_IncreaseEvent(object sender, EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = _config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.LeftAndRight
                ? MeasurementSettingsChange.StimulusIncrease 
                : MeasurementSettingsChange.StimulusDecrease;

            MeasurementSettingsChange msChangeEfter = PossiblyFlip(msChange);

            _audiometer.ChangeMeasurementSetting(msChangeEfter);
        }

        private void SpinUpDownLeft_DecreaseEvent(object sender, EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = _config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.LeftAndRight
                ? MeasurementSettingsChange.StimulusDecrease
                : MeasurementSettingsChange.StimulusIncrease;

            MeasurementSettingsChange msChangeEfter = PossiblyFlip(msChange);

            _audiometer.ChangeMeasurementSetting(msChangeEfter);
        }

        /// <summary>
        /// Right-side buttons change masking instead of stimulus and follow the same arrow-key
        /// reversal and PossiblyFlip step as the left side.
        /// </summary>
        private void SpinUpDownRight_IncreaseEvent(object sender, EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = _config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.LeftAndRight
                ? MeasurementSettingsChange.MaskingIncrease
                : MeasurementSettingsChange.MaskingDecrease;

            MeasurementSettingsChange msChangeEfter = PossiblyFlip(msChange);

            _audiometer.ChangeMeasurementSetting(msChangeEfter);
        }

        private void SpinUpDownRight_DecreaseEvent(object sender, EventArgs<bool> e)
        {
            MeasurementSettingsChange msChange = _config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.LeftAndRight
                ? MeasurementSettingsChange.MaskingDecrease
                : MeasurementSettingsChange.MaskingIncrease;

            MeasurementSettingsChange msChangeEfter = PossiblyFlip(msChange);
            
            _audiometer.ChangeMeasurementSetting(msChangeEfter);

        }

        /// <summary>
        /// Returns the change unchanged when PlaceStimulusToLeft is true; otherwise it returns
        /// EnumUtil.Flip of it. Only the four left/right handlers call this.
        /// </summary>
        private MeasurementSettingsChange PossiblyFlip(MeasurementSettingsChange msChange)
        {
            if (!_config.PlaceStimulusToLeft)
            {
                return EnumUtil.Flip(msChange);
            } 
            else 
            {
                return msChange;
            }

        }


        private void SpinUpDownFreqency_IncreaseEvent(object sender, EventArgs<bool> e)
        {
            _audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.BekesyStimulusFrequencyIncrease);
        }

        private void SpinUpDownFreqency_DecreaseEvent(object sender, EventArgs<bool> e)
        {
            _audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.BekesyStimulusFrequencyDecrease);
        }


        void audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            ShowHideOnScreenControls();
        }

        /// <summary>
        /// Controls show only when all conditions hold: a non-null device that is connected, can be
        /// controlled, is not in manual entry, and the global ShowOnScreenControls option is on.
        /// The null check comes first, so a null device skips the rest.
        /// </summary>
        private void ShowHideOnScreenControls()
        {
            bool controlsVisible = _audiometer != null && _audiometer.Connected && _audiometer.DeviceCapabilities.CanBeControlled &&
                                   GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls && !_audiometer.ManualEntry;
            AudiometerPanel.ControlsVisible = controlsVisible;
            // The silent-mode flag comes from _config's view options, not from the
            // GeneralViewOptions.Instance used for visibility, and it is set on both sides at
            // once.
            AudiometerPanel.LeftEnableSilentMode = AudiometerPanel.RightEnableSilentMode = _config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
        }

        #region IBekesyTestModality interface

        /// <summary>
        /// Accesor to the plot control
        /// </summary>
        public IView BekesyView
        {
            get
            {
                return bekesyView;
            }
        }

        public bool ShowMeasurementStatusPanel
        {
            get { return containsAudiometerPanel.Visible; }
            // The getter reports the host's current Visible state; the setter hands the requested
            // state to MeasurementPanelSlider.SlidePanel.
            set { MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value); }
        }

        public void UpdateView(IAudioMeasurement audiogram)
        {
            bekesyView.UpdateView(audiogram);
        }

        /// <summary>
        /// The config is passed on to the view only; _config is not replaced, so the spin handlers
        /// keep the constructor's configuration.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            bekesyView.UpdateControl(config);
            ShowHideOnScreenControls();
        }

        #endregion

        /// <summary>
        /// The unsubscriptions run whatever the disposing flag is. Each removal mirrors one
        /// constructor registration with the same id and bool.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _audiometer.ConnectedChanged -= new EventHandler(audiometer_ConnectedChanged);

            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.LeftRightFrequency, true);
            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.LeftRightFrequency, false);

            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
            AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel takes 85 pixels at the top and the view fills the remaining 373 of the
        /// 458-pixel height.
        /// </summary>
        private void InitializeComponent()
        {
            containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
            containsView = new Panel();
            SuspendLayout();
            // 
            // containsAudiometerPanel
            // 
            containsAudiometerPanel.Dock = DockStyle.Top;
            containsAudiometerPanel.Location = new Point(0, 0);
            containsAudiometerPanel.Name = "containsAudiometerPanel";
            containsAudiometerPanel.Size = new Size(748, 85);
            containsAudiometerPanel.TabIndex = 0;
            // 
            // containsView
            // 
            containsView.Dock = DockStyle.Fill;
            containsView.Location = new Point(0, 85);
            containsView.Name = "containsView";
            containsView.Size = new Size(748, 373);
            containsView.TabIndex = 1;
            // 
            // BekesyTestModality
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(containsView);
            Controls.Add(containsAudiometerPanel);
            Name = "BekesyTestModality";
            Size = new Size(748, 458);
            ResumeLayout(false);
        }

    }
}
