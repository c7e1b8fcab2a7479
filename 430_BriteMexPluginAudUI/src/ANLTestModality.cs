/*
 * Hosts a WPF ANL view under a status panel docked to the top, and links both to an audio device.
 * The constructor builds the hosted view, creates an AudiometerPanelANL with blank channel info,
 * subscribes to device events and panel buttons, then sets whether the on-screen controls are
 * visible. When the device reports new measurement settings, the control works out speech symbols
 * and shows them on the panel. Panel spin buttons are turned into device setting changes. Commands
 * from the hosted view and from the store button are raised again through one Command event, with
 * this control as the sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.ANL;


namespace BriteMex.Plugin.Aud.UI {
    public class ANLTestModality : SelectableUserControlNoDlgKeys {
        public IView ANLView {
            get { return _anlView; }
        }

        public AudiometerPanelANL AudiometerPanel {
            get { return _audiometerPanel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the measurement status panel with the measurement results (L and R) and the
        /// configurations buttons.
        /// </summary>
        public bool ShowMeasurementStatusPanel {
            // The WinForms Visible getter also returns false while any parent is hidden, so this
            // can read false even after true was set.
            get { return _containsAudiometerPanel.Visible; }
            // The setter never removes the panel. Showing it builds a new AudiometerPanelANL from
            // _config only when the current one is not among the container's children. That new
            // instance replaces the field and the AudiometerPanel result.
            set {
                MeasurementPanelSlider.SlidePanel(_containsAudiometerPanel, value);

                if (value && !_containsAudiometerPanel.Controls.Contains(_audiometerPanel)) {
                    _containsAudiometerPanel.Controls.Add((_audiometerPanel = new AudiometerPanelANL(_config)));
                    _audiometerPanel.Dock = DockStyle.Fill;
                }
            }
        }


        public ANLTestModality(ISpeechSymbolProvider speechSymbolProvider, IConfiguration config, IAudioDevice audiometer) {
            InitializeComponent();
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();

            _config = config;
            _audiometer = audiometer;
            _speechSymbolProvider = speechSymbolProvider;

            _anlView = new WPFHostView<WpfANLView>(audiometer, config) { Dock = DockStyle.Fill };
            _containsView.Controls.Add(_anlView);

            // No panel exists yet at this point, so one is created here. AudiometerPanel is
            // non-null from here on, including inside ShowHideOnScreenControls.
            if (_audiometerPanel == null || !_containsAudiometerPanel.Controls.Contains(_audiometerPanel)) {
                _containsAudiometerPanel.Controls.Add((_audiometerPanel = new AudiometerPanelANL(config)));
                _audiometerPanel.Dock = DockStyle.Fill;
            }

            // Starting state: the left channel has no ear state, the right is marked Right with
            // the flag set, both stimuli are off, and conditions are empty. Symbols stay hidden
            // until the first MeasurementSettingsChanged arrives.
            _audiometerPanel.SetChannelInfo(RightLeft.Left, string.Empty, EarStates.None, false);
            _audiometerPanel.SetChannelInfo(RightLeft.Right, string.Empty, EarStates.Right, true);
            _audiometerPanel.Stimulus(SoundStatus.Off, SoundStatus.Off);
            _audiometerPanel.MeasCond(string.Empty, RightLeft.Left);
            _audiometerPanel.MeasCond(string.Empty, RightLeft.Right);
            _audiometerPanel.HideSymbols();

            TabStop = true;

            _audiometer.ConnectedChanged += audiometer_ConnectedChanged;
            _audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;

            // Both Command and CommandRequest go to the same forwarder, so subscribers cannot tell
            // them apart.
            _anlView.Command += anlView_Command;
            _anlView.CommandRequest += anlView_Command;

            // Each button gets its own handler, and the handler decides the direction from the
            // arrow-key setting.
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);
            AudiometerPanel.storeButton.Click += StoreButton_Click;

            // This runs last because it reads _audiometer, _config and the panel, which are all
            // assigned above.
            ShowHideOnScreenControls();
        }


        public void RefreshView() {
            Refresh();
        }

        public void UpdateViews(IAudioMeasurement audiogram) {
            if (_anlView != null)
                _anlView.UpdateView(audiogram);
        }

        // This is called when one or more configuration option
        // has changed that may affect the views logic.
        public void UpdateControl(IConfiguration config) {
            if (_anlView != null)
                _anlView.UpdateControl(config);

            ShowHideOnScreenControls();
        }


        void ShowHideOnScreenControls() {
            // All five conditions must hold. For example, a connected, controllable device with
            // ManualEntry true still hides the controls. The null check runs first, so a null
            // device short-circuits before any of its members are read.
            bool show = _audiometer != null && _audiometer.Connected &&
                        _audiometer.DeviceCapabilities.CanBeControlled &&
                        GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls &&
                        !_audiometer.ManualEntry;

            AudiometerPanel.ControlsVisible = show;
            // Visibility reads the GeneralViewOptions singleton, while silent mode reads the
            // injected _config.
            AudiometerPanel.LeftEnableSilentMode = AudiometerPanel.RightEnableSilentMode = _config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
        }


        void audiometer_ConnectedChanged(object sender, EventArgs e) {
            ShowHideOnScreenControls();
        }

        void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e) {
            TestModalityUtil.SetWarningTextFromSpeech(AudiometerPanel, e.Full, _audiometer.ManualEntry);

            // This chooses the panel side that receives symbols, and it is independent of the
            // stimulus channel found below.
            var stimulusChannel = _config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;
            var stimulus = MeasCondHelper.GetStimulusChannel(e.Full.MeasCond);
            // Changes made below go to this new SpeechPoint, not to e.Full.SpeechPoint.
            var speechPoint = new SpeechPoint(e.Full.SpeechPoint);
            var noiseMonitor = MeasCondHelper.IsMaskingOn(e.Full);

            // When the stimulus is off, the symbol goes into the first image and EMF slots. When
            // it is on the left, it goes into the second slots. Any other channel hides the
            // symbols.
            if (stimulus == Channel.Off) {
                // With masking off, Intensity2 is set to -32767 before the symbol lookup.
                if (!noiseMonitor) speechPoint.Intensity2 = -32767;

                var symbolLeftRight = _speechSymbolProvider.GetImage(e.Full.MeasCond, speechPoint);
                var emfSymbolLeftRight = _speechSymbolProvider.GetEmfSymbolVm(e.Full.MeasCond, speechPoint);

                _audiometerPanel.SetSymbols(stimulusChannel, symbolLeftRight, null, emfSymbolLeftRight, null);
            }
            else if (stimulus == Channel.Left) {
                // In this branch Intensity1 is the value replaced, not Intensity2.
                if (!noiseMonitor) speechPoint.Intensity1 = -32767;

                var symbolLeft = _speechSymbolProvider.GetImage(e.Full.MeasCond, speechPoint);
                var emfSymbolLeft = _speechSymbolProvider.GetEmfSymbolVm(e.Full.MeasCond, speechPoint);

                _audiometerPanel.SetSymbols(stimulusChannel, null, symbolLeft, null, emfSymbolLeft);
            }
            else {
                _audiometerPanel.HideSymbols();
            }
        }

        /// <summary>
        /// The left modifier-buttons on the audiometer panel displayed on screen in the test results view.
        /// </summary>
        void SpinUpDownLeft_IncreaseEvent(object sender, EventArgs<Boolean> e) {
            // With Regular arrow keys, the increase button increases. With any other mode, every
            // spin handler swaps direction.
            if (_config.SpeechMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Regular) IncreaseLeft();
            else DecreaseLeft();
        }

        /// <summary>
        /// The left modifier-buttons on the audiometer panel displayed on screen in the test results view.
        /// </summary>
        void SpinUpDownLeft_DecreaseEvent(object sender, EventArgs<Boolean> e) {
            if (_config.SpeechMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Regular) DecreaseLeft();
            else IncreaseLeft();
        }

        /// <summary>
        /// The right modifier-buttons on the audiometer panel displayed on screen in the test results view.
        /// </summary>
        void SpinUpDownRight_IncreaseEvent(object sender, EventArgs<Boolean> e) {
            if (_config.SpeechMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Regular) IncreaseRight();
            else DecreaseRight();
        }

        /// <summary>
        /// The right modifier-buttons on the audiometer panel displayed on screen in the test results view.
        /// </summary>
        void SpinUpDownRight_DecreaseEvent(object sender, EventArgs<Boolean> e) {
            if (_config.SpeechMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Regular) DecreaseRight();
            else IncreaseRight();
        }


        /// <summary>
        /// On the left side, SpeechMode is changed when the stimulus sits left, and SpeechVopdBinau
        /// otherwise. The right-side methods mirror this. Example: PlaceStimulusToLeft false with
        /// non-Regular arrow keys makes the left increase button call DecreaseLeft, which sends
        /// SpeechVopdBinauDec.
        /// </summary>
        void IncreaseLeft() {
            var change = _config.PlaceStimulusToLeft
                             ? MeasurementSettingsChange.SpeechModeInc
                             : MeasurementSettingsChange.SpeechVopdBinauInc;

            _audiometer.ChangeMeasurementSetting(change);
        }

        void DecreaseLeft() {
            var change = _config.PlaceStimulusToLeft
                             ? MeasurementSettingsChange.SpeechModeDec
                             : MeasurementSettingsChange.SpeechVopdBinauDec;

            _audiometer.ChangeMeasurementSetting(change);
        }

        void IncreaseRight() {
            var change = _config.PlaceStimulusToLeft
                             ? MeasurementSettingsChange.SpeechVopdBinauInc
                             : MeasurementSettingsChange.SpeechModeInc;

            _audiometer.ChangeMeasurementSetting(change);
        }

        void DecreaseRight() {
            var change = _config.PlaceStimulusToLeft
                             ? MeasurementSettingsChange.SpeechVopdBinauDec
                             : MeasurementSettingsChange.SpeechModeDec;

            _audiometer.ChangeMeasurementSetting(change);
        }

        void StoreButton_Click(object sender, EventArgs e) {
            // Builds a StoreFreqSpeech command and sends it through the same forwarder as view
            // commands.
            var eventArgs = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.StoreFreqSpeech));
            anlView_Command(this, eventArgs);
        }


        /// <summary>
        /// Re-raises with this control as the sender, whatever the original sender was. The event
        /// args pass through unchanged. With no subscribers, the command is dropped.
        /// </summary>
        void anlView_Command(object sender, System.EventArgs e) {
            if (Command != null) {
                Command(this, e);
            }
        }

        public event EventHandler Command;


        protected override void Dispose(bool disposing) {
            // Detaching these handlers means the device's events no longer reference this control
            // after disposal.
            if (disposing && _audiometer != null) {
                _audiometer.ConnectedChanged -= audiometer_ConnectedChanged;
                _audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The fill view is added before the top panel. WinForms docks the later-added panel first,
        /// so the view takes the space left below its 116-pixel height.
        /// </summary>
        void InitializeComponent() {
            this._containsView = new System.Windows.Forms.Panel();
            this._containsAudiometerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // _containsView
            //
            this._containsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._containsView.Location = new System.Drawing.Point(0, 116);
            this._containsView.Name = "_containsView";
            this._containsView.Size = new System.Drawing.Size(735, 484);
            this._containsView.TabIndex = 2;
            this._containsView.TabStop = true;
            //
            // _containsAudiometerPanel
            //
            this._containsAudiometerPanel.BackColor = System.Drawing.Color.Transparent;
            this._containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this._containsAudiometerPanel.Name = "_containsAudiometerPanel";
            this._containsAudiometerPanel.Size = new System.Drawing.Size(735, 116);
            this._containsAudiometerPanel.TabIndex = 1;
            //
            // ANLTestModality
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._containsView);
            this.Controls.Add(this._containsAudiometerPanel);
            this.Name = "ANLTestModality";
            this.Size = new System.Drawing.Size(735, 600);
            this.ResumeLayout(false);

        }

        private readonly WPFHostView<WpfANLView> _anlView;
        /// <summary>
        /// This field is not readonly because ShowMeasurementStatusPanel can replace it.
        /// </summary>
        private AudiometerPanelANL _audiometerPanel;
        private Panel _containsView;
        private Panel _containsAudiometerPanel;
        private readonly IConfiguration _config;
        private readonly IAudioDevice _audiometer;
        private readonly ISpeechSymbolProvider _speechSymbolProvider;
        private IContainer components;
    }
}
