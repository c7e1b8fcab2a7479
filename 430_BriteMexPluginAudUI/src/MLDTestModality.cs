/*
 * Hosts an audiometer control panel above an MLD view and turns the panel's spin, button and mouse
 * events into CPCommandDescriptor commands, which it raises through the Command event. The
 * constructor gets the WPF panel's view model, creates the MLDView inside the fill panel, forwards
 * the view's own CommandRequest events and registers every panel listener. Channel spins pass
 * through PossiblyFlip, which keeps or swaps left and right according to the configuration. The
 * UpdateControl and UpdateViews methods push measurement settings, configuration or audiogram data
 * down to the view and decide which on-screen controls the panel shows.
 */
using System;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using Symbols = BriteMex.Plugin.Aud.Data.Configuration.Symbols;

namespace BriteMex.Plugin.Aud.UI {
    public partial class MLDTestModality : MeasureFormControl, IMLDTestModality {
        private MLDView mldView;
        private IAudiometerPanelMLD audiometerPanelMLD;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        /// <summary>
        /// Set only in the constructor and read again whenever a channel spin or a stimulate hover
        /// event fires.
        /// </summary>
        private IConfiguration config;

        #region Public Events

        /// <summary>
        /// Carries both the view's forwarded requests and the commands built here from panel input,
        /// always with this control as sender.
        /// </summary>
        public event EventHandler<EventArgs> Command;

        #endregion

        #region Constructors and Destructor

        public MLDTestModality(IAudioDevice audiometer, IConfiguration config, IToneSymbolProvider symbolProvider) {
            InitializeComponent();
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();
            this.config = config;

            // The cast throws if the hosted element's view model does not implement
            // IAudiometerPanelMLD; every AudiometerPanel call below reads this field, so the
            // assignment has to come first.
            audiometerPanelMLD = (IAudiometerPanelMLD)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsMldToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);

            // The view is docked to fill its panel, which takes the space below the top-docked
            // audiometer panel.
            mldView = new MLDView(audiometer, config, symbolProvider);
            mldViewPanel.Controls.Add(mldView);
            mldViewPanel.Dock = DockStyle.Fill;
            mldView.Dock = DockStyle.Fill;
            mldView.CommandRequest += mldView_CommandRequest;
            // Frequency spins are registered by SpinUpDownId, channel spins by RightLeft; the true
            // or false argument selects the increase or decrease direction of the same control.
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.SISIFrequency, true);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.SISIFrequency, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
            AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);
            AudiometerPanel.AddButtonEventListener(ButtonStimulate_MouseDown, ButtonId.ButtonStimulate, ButtonMouseEventType.MouseDown);
            AudiometerPanel.AddButtonEventListener(ButtonStimulate_MouseUp, ButtonId.ButtonStimulate, ButtonMouseEventType.MouseUp);
            AudiometerPanel.AddButtonEventListener(ButtonStimulate_MouseHover, ButtonId.ButtonStimulate, ButtonEventType.MouseEnter);
            AudiometerPanel.AddButtonEventListener(ButtonStimulate_MouseLeave, ButtonId.ButtonStimulate, ButtonEventType.MouseLeave);
            // Sets the starting silence mode; UpdateControl(IConfiguration) sets it again from
            // each new configuration.
            AudiometerPanel.RightEnableSilentMode = AudiometerPanel.LeftEnableSilentMode = config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
            // Only a right mouse-up on the store button marks the point; other clicks on it send
            // nothing from here.
            AudiometerPanel.AddButtonEventListener(ButtonStore_MouseClick, ButtonId.ButtonStore, ButtonMouseEventType.MouseRightUp);
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.Modality_MLD, audiometer);
            // Applied to this control's Controls collection once the view and both panels are in
            // place.
            testModalityHelpProvider.SetHelp(Controls);
        }

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings) {
            // Sets the panel's warning text from the tone settings before both settings objects go
            // to the view.
            TestModalityUtil.SetWarningTextFromTone(AudiometerPanel, measSettings, false);
            mldView.UpdateControl(measSettings, deltaMeasSettings);
        }

        #endregion

        /// <summary>
        /// Passes the view's own event args on unchanged and replaces the sender with this control.
        /// </summary>
        private void mldView_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e) {
            if (Command != null) {
                Command(this, e);
            }
        }

        #region IMLDTestModality Members

        public IMLDView MLDView {
            get { return mldView; }
        }

        public void RefreshView() { }

        public bool ShowMeasurementStatusPanel {
            get { return containsAudiometerPanel.Visible; }
            // Showing or hiding goes through MeasurementPanelSlider, while the getter reads the
            // hosted panel's Visible flag directly.
            set { MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value); }
        }

        public IAudiometerPanelMLD AudiometerPanel {
            get { return audiometerPanelMLD; }
        }

        public void GraphVisible(bool visible) {
            if (visible && IsHandleCreated) {
                mldView.GraphVisible(visible);
            } else {
                mldView.GraphVisible(visible);
            }
        }
        #endregion

        #region ICommonTestModality Members

        /// <summary>
        /// Raises nothing when no handler is subscribed; each call wraps a single descriptor in new
        /// event args.
        /// </summary>
        private void OnCommandRequest(CPCommandDescriptor descriptor) {
            if (Command != null) {
                Command(this, new EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        private void SpinUpDownFreqency_DecreaseEvent(object sender, EventArgs e) {
            // Frequency commands carry no channel, so they are not passed through PossiblyFlip.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.MLDFrequency, MeasurementSettingsChange.DecrementToneFrequency));
        }

        private void SpinUpDownFreqency_IncreaseEvent(object sender, EventArgs e) {
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.MLDFrequency, MeasurementSettingsChange.IncrementToneFrequency));
        }

        private void SpinUpDownLeft_IncreaseEvent(object sender, EventArgs e) {
            // Example: with PlaceStimulusToLeft false, an increase on the left spin sends
            // CPCommandID.Sisi with true and Channel.Right.
            Channel channel = PossiblyFlip(Channel.Left);
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.Sisi, true, channel));
        }

        private void SpinUpDownLeft_DecreaseEvent(object sender, EventArgs e) {
            Channel channel = PossiblyFlip(Channel.Left);
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.Sisi, false, channel));
        }

        private void SpinUpDownRight_DecreaseEvent(object sender, EventArgs e) {
            Channel channel = PossiblyFlip(Channel.Right);
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.Sisi, false, channel));
        }

        private void SpinUpDownRight_IncreaseEvent(object sender, EventArgs e) {
            Channel channel = PossiblyFlip(Channel.Right);
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.Sisi, true, channel));
        }

        /// <summary>
        /// Maps an on-screen side to a channel. With PlaceStimulusToLeft true each side keeps its
        /// own channel; with it false, Left and Right swap. Any other Channel value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Channel PossiblyFlip(Channel channel) {
            switch (channel) {
                case Channel.Left:
                    return (config.PlaceStimulusToLeft) ? Channel.Left : Channel.Right;
                case Channel.Right:
                    return (config.PlaceStimulusToLeft) ? Channel.Right : Channel.Left;
                default:
                    throw new ArgumentOutOfRangeException("Unknown Channel: " + channel);
            }
        }

        /// <summary>
        /// Pressing the stimulate button sends SetTone and releasing it sends ClearTone, whatever
        /// the silence mode option.
        /// </summary>
        private void ButtonStimulate_MouseDown(object sender, MouseEventArgs e) {
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.EditMeasurementSettings, MeasurementSettingsChange.SetTone));
        }

        private void ButtonStimulate_MouseUp(object sender, MouseEventArgs e) {
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.EditMeasurementSettings, MeasurementSettingsChange.ClearTone));
        }

        private void ButtonStimulate_MouseHover(object sender, EventArgs e) {
            // When silence mode is on, moving the mouse onto the button also sends SetTone, and
            // leaving it sends ClearTone; with the option off, hovering sends nothing.
            if (config.GeneralViewOptions.OnScreenControls.ShowSilenceMode) {
                OnCommandRequest(new CPCommandDescriptor(CPCommandID.EditMeasurementSettings, MeasurementSettingsChange.SetTone));
            }
        }

        private void ButtonStimulate_MouseLeave(object sender, EventArgs e) {
            if (config.GeneralViewOptions.OnScreenControls.ShowSilenceMode) {
                OnCommandRequest(new CPCommandDescriptor(CPCommandID.EditMeasurementSettings, MeasurementSettingsChange.ClearTone));
            }
        }

        private void ButtonStore_MouseClick(object sender, MouseEventArgs e) {
            // Marks the current point with TPointStatus.Valid.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.UpdatePointStatus, BriteMex.Data.Audiogram.AudCommon.TPointStatus.Valid));
        }
        #endregion

        #region ICommonTestModality Members


        /// <summary>
        /// Always reports FROM_20_TO_16000Hz; assigning a value has no effect.
        /// </summary>
        public FrequencyRange FrequencyRange {
            get { return FrequencyRange.FROM_20_TO_16000Hz; }
            set { }
        }
        #endregion

        #region IUpdateControl Members

        public void UpdateViews(IAudioMeasurement audiogram) {
            mldView.UpdateViews(audiogram);
        }

        /// <summary>
        /// The parameter hides the field of the same name, and the field is not replaced here, so
        /// the hover handlers keep reading the configuration given to the constructor.
        /// </summary>
        public void UpdateControl(IConfiguration config) {
            mldView.UpdateControl(config);
            // All three conditions must hold; for example, a connected device whose capabilities
            // say it cannot be controlled keeps the store and stimulate buttons, the frequency
            // spin and the panel controls hidden.
            var ShouldShowOnScreenControls = config.RuntimeState.ConnectionState == ConnectionState.Connected && config.RuntimeState.DeviceCapabilities.CanBeControlled &&
                                            config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls;
            AudiometerPanel.SetButtonVisibility(ButtonId.ButtonStore, ShouldShowOnScreenControls);
            AudiometerPanel.SetButtonVisibility(ButtonId.ButtonStimulate, ShouldShowOnScreenControls);
            AudiometerPanel.IsFrequencySpinUpDownVisible = ShouldShowOnScreenControls;
            AudiometerPanel.ControlsVisible = ShouldShowOnScreenControls;
            AudiometerPanel.LeftEnableSilentMode = AudiometerPanel.RightEnableSilentMode = config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
        }

        #endregion
    }
}
