/*
 * Builds and runs a tone-audiometry panel: a frequency spinner, a patient-response indicator that
 * also holds the frequency labels, and stimulate, store and mask buttons. These are exposed
 * through IAudiometerPanelTone so callers work with button and spinner ids instead of the controls
 * themselves. The constructor builds the controls, takes responder and silent-mode settings from
 * configuration and listens for tone-setting changes that affect the mask button's text.
 * UpdateVisibilities picks the button set from the connected audiometer model and the TwoChannels
 * flag. OnLayout then centres the spinner and indicator and places whichever buttons are visible
 * into the gaps beside them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using RightLeft = BriteMex.LowLevelUtility.RightLeft;

namespace BriteMex.Plugin.Aud.UI
{
    public class AudiometerPanelTone : AudiometerPanelBase, IAudiometerPanelTone
    {
        /// <summary>
        /// Kept so UpdateMaskButtonLabel can read channel 2's signal each time the two-channel
        /// notification arrives.
        /// </summary>
        private IConfiguration _config;
        /// <summary>
        /// Backing field for TwoChannels; only a real change of value triggers a new visibility
        /// pass.
        /// </summary>
        private bool twoChannels;
        /// <summary>
        /// Last value given to UpdateVisibilities, so a TwoChannels change re-applies visibility
        /// without showing controls that were hidden. Starts true.
        /// </summary>
        private bool controlsVisible = true;

        /// <summary>
        /// Disposed with the panel in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label midUnitLabel;
        private System.Windows.Forms.Label midFreqLabel;
        private GradientPatientResponsePanel patientResponsePanel;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStimulate;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStimulate1;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStimulate2;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStore;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStore1;
        private BriteMex.GuiTools.ButtonNoDlgKeys btStore2;
        private SpinUpDown spinUpDownFrq;
        private BriteMex.GuiTools.ButtonNoDlgKeys btMask;

        /// <summary>
        /// The order matters: the event subscription needs only the config, but every step after
        /// InitializeComponent touches controls it creates. OnLayout returns early until
        /// patientResponsePanel exists, so the PerformLayout call at the end places the controls
        /// once everything is set up.
        /// </summary>
        public AudiometerPanelTone(IConfiguration config) : base(config)
        {
            _config = config;
            _config.ToneMeasurementSettings.IdentifiedOptionChanged += ToneMeasurementSettings_IdentifiedOptionChanged;
			InitializeComponent();
            // Clearing the designer text means the first Frequency call with any non-empty value
            // counts as a change and is shown.
            midFreqLabel.Text = string.Empty;
            // Overrides the designer default of PushButton with the responder chosen in the
            // transducer setup.
            patientResponsePanel.PatientResponderSelection = config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;

            VisibleChanged += OnVisibleChanged;
            UpdateMaskButtonLabel();
            LeftEnableSilentMode = RightEnableSilentMode = config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
            PerformLayout();            
        }

        /// <summary>
        /// Parameterless constructor for designer.
        /// </summary>
		/// <remarks> 
		/// Must not have a parameter to add child object, because then the object can
		/// only be used for testing purpose.
		/// </remarks>
        // Visual Studio Designer
        protected AudiometerPanelTone()
        {
            // No configuration is read or subscribed here, so the mask button keeps its resource
            // text and the responder stays at the designer default.
            InitializeComponent();
        }

        /// <summary>
        /// Each time the panel is shown or hidden, the indicator is redrawn from the runtime
        /// response state, together with the current routing of both base gradient controls.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            patientResponsePanel.PatientResponse(Config.RuntimeState.LeftResponseOn,
                                        Config.RuntimeState.RightResponseOn,
                                        GradientCtrlLeft.Routing,
                                        GradientCtrlRight.Routing);
        }

        /// <summary>
        /// The responder selection is read again on every call, so a changed transducer setup shows
        /// at the next response without rebuilding the panel.
        /// </summary>
        public override void PatientResponse(bool? leftResponseOn, bool? rightResponseOn)
        {
            patientResponsePanel.PatientResponderSelection = Config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            patientResponsePanel.PatientResponse(leftResponseOn,
                                                 rightResponseOn,
                                                 GradientCtrlLeft.Routing,
                                                 GradientCtrlRight.Routing);
        }

        /// <summary>
        /// Holds the same x value that OnLayout gives btStimulate2 and btMask, so derived panels
        /// can line up further controls on the right side.
        /// </summary>
        protected int leftCoordinateForRightSide { get; private set; }

        /// <summary>
        /// All positions are recomputed from the current Width on every layout pass; only Left
        /// values change, and vertical placement comes from the resources.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // May be null if this function is called before ctor is completed (in ctor)
            if (patientResponsePanel == null)
            {
                return;
            }

            int layout;
            int leftEdgeOfGradientCtrlR;
            int rightEdgeOfGradientCtrlL;
            int rightSpinUpDownCoordinate;
            int leftEdgeOfFrequencyCtrl;
            // With the spinner hidden the indicator alone is centred. For example, Width 600 and
            // indicator width 100 give Left 250 and Right 350.
            if (spinUpDownFrq.Visible == false)
            {
                patientResponsePanel.Left = Width / 2 - patientResponsePanel.Width / 2;
                rightEdgeOfGradientCtrlL = patientResponsePanel.Right;
                leftEdgeOfFrequencyCtrl = patientResponsePanel.Left;
            }
            else
            {
                // With the spinner visible, spinner, gap and indicator are centred as one group.
                // For example, Width 600, spinner 80, indicator 100 and margins 3 + 3 give a total
                // of 186, spinner Left 207 and Right 287, and indicator Left 293.
                int intervalSize = spinUpDownFrq.Margin.Right + patientResponsePanel.Margin.Left;
                int widthControlAndInterval = patientResponsePanel.Width + spinUpDownFrq.Width + intervalSize;
                spinUpDownFrq.Left = (Width - widthControlAndInterval) / 2;
                patientResponsePanel.Left = spinUpDownFrq.Right + intervalSize;
                rightEdgeOfGradientCtrlL = patientResponsePanel.Right;
                leftEdgeOfFrequencyCtrl = spinUpDownFrq.Left;
            }

            // These two base-class coordinates bound the free space to the left of the frequency
            // group and to the right of the indicator.
            leftEdgeOfGradientCtrlR = GetCoordinateFromLeftSpinUpDown(RightLeft.Left);
            rightSpinUpDownCoordinate = GetCoordinateFromRightSpinUpDown(RightLeft.Right);

            if (btStimulate.Visible)
            {
                // Centres the button in the left gap. For example, a coordinate of 50, a frequency
                // group starting at 207 and a width of 75 give (207 - 50 - 75) / 2 = 41, so Left
                // is 91.
                layout = (leftEdgeOfFrequencyCtrl - leftEdgeOfGradientCtrlR - btStimulate.Width)/2;
                btStimulate.Left = leftEdgeOfGradientCtrlR + layout;
            }

            if (btStore.Visible)
            {
                // Every button here is centred using btStimulate.Width, so a button of another
                // width sits off-centre by half the difference.
                layout = (rightSpinUpDownCoordinate - rightEdgeOfGradientCtrlL - btStimulate.Width)/2;
                btStore.Left = rightEdgeOfGradientCtrlL + layout;
            }

            //Dual channel and 2810 
            if (btStimulate1.Visible)
            {
                // Uses the same formula as btStimulate, so the single-channel and channel-1
                // stimulate buttons share one left slot.
                layout = (leftEdgeOfFrequencyCtrl - leftEdgeOfGradientCtrlR - btStimulate.Width)/2;
                btStimulate1.Left = leftEdgeOfGradientCtrlR + layout;
            }

            // Computed on every pass, even when no right-side button is visible.
            leftCoordinateForRightSide = rightEdgeOfGradientCtrlL 
                                    + (GetCoordinateFromRightSpinUpDown(RightLeft.Right) - rightEdgeOfGradientCtrlL - btStimulate.Width)/2;

            if (btStimulate2.Visible)
            {
                btStimulate2.Left = rightEdgeOfGradientCtrlL +
                                    (GetCoordinateFromRightSpinUpDown(RightLeft.Right) - rightEdgeOfGradientCtrlL - btStimulate.Width)/2;
            }

            if (btStore1.Visible)
            {
                // Store buttons take the x of their stimulate partner, so each pair stays in one
                // column.
                btStore1.Left = btStimulate1.Left;
            }

            if (btStore2.Visible)
            {
                btStore2.Left = btStimulate2.Left;
            }

            if (btMask.Visible)
            {
                // Shares the right slot with btStimulate2; UpdateVisibilities never shows both at
                // once.
                btMask.Left = rightEdgeOfGradientCtrlL +
                                    (GetCoordinateFromRightSpinUpDown(RightLeft.Right) - rightEdgeOfGradientCtrlL - btStimulate.Width) / 2;
            }
        }

        /// <summary>
        /// Text is set and repainted only when it changes. Because of this, a repeated value with a
        /// different showHzLabel leaves the unit label as it was. Update forces an immediate
        /// repaint instead of waiting for the message loop.
        /// </summary>
        public void Frequency(string value, bool showHzLabel = true)
        {
            if (midFreqLabel.Text != value)
            {
                midFreqLabel.Text = value;
                midUnitLabel.Visible = showHzLabel;
                midFreqLabel.Update();
            }
        }

        private void ToneMeasurementSettings_IdentifiedOptionChanged(object sender, Plugin.EventArgs<AudNotificationID> e)
        {
            // Only the two-channel notification can change the mask label; every other setting
            // change is ignored here.
            if (e.Value == AudNotificationID.TwoChannelAudiometry)
            {
                UpdateMaskButtonLabel();
            }
        }

        private void UpdateMaskButtonLabel()
        {
            // Noise or speech on channel 2 gives the Mask caption; any other signal gives the
            // Stim2 caption.
            string buttonText = _config.ToneMeasurementSettings.Channel2.Signal == Signal.Noise ||
                                _config.ToneMeasurementSettings.Channel2.Signal == Signal.Speech
                ? StringResource.Mask
                : StringResource.Stim2;

            // Setting Text only when it differs avoids a needless repaint of the button.
            if (!btMask.Text.Equals(buttonText))
            {
                btMask.Text = buttonText;
            }
        }

        #region IAudiometerPanel

        public bool TwoChannels
        {
            get { return twoChannels; }
            set
            {
                // Setting the current value again is a no-op; a change reruns visibility with the
                // last visible flag.
                if (twoChannels == value)
                    return;
                twoChannels = value;
                UpdateVisibilities(controlsVisible);
            }
        }

        public override bool ControlsVisible
        {
            // Write-only; each value goes straight to UpdateVisibilities, which also stores it for
            // later TwoChannels changes.
            set
            {
                // Override in each case type
                UpdateVisibilities(value);
            }
        }

        protected override void UpdateVisibilities(bool visible)
        {
            // The base pass runs first; then this panel records the flag and applies its own
            // button rules.
            base.UpdateVisibilities(visible);
            controlsVisible = visible;
            spinUpDownFrq.Visible = visible;

            // Buttons that a case hides are set false whatever visible says; only the buttons a
            // case shows follow visible.
            switch (AudService.Instance.Audiometer.DeviceCapabilities.Audiometer)
            {
                // On these two models only the channel-1 pair is offered, whatever TwoChannels
                // says. Mask appears only when exactly the left or right ear is selected; any
                // other ear state hides it.
                case Audiometers.Maico2810:
                case Audiometers.Madsen3033:
                    SetButtonStoreVisibility(false);
                    SetButtonStimulateVisibility(false);
                    SetButtonStore1Visibility(visible);
                    SetButtonStimulate1Visibility(visible);
                    SetButtonStore2Visibility(false);
                    SetButtonStimulate2Visibility(false);
                    if (AudService.Instance.Ear == EarStates.Left ||
                        AudService.Instance.Ear == EarStates.Right)
                    {
                        btMask.Visible = visible;
                    }
                    else
                    {
                        btMask.Visible = false;
                    }
                    return;

                default:
                    // Two channels show both numbered pairs; one channel shows only the unnumbered
                    // pair. Mask is hidden in both cases.
                    if (TwoChannels)
                    {
                        SetButtonStoreVisibility(false);
                        SetButtonStimulateVisibility(false);
                        SetButtonStore1Visibility(visible);
                        SetButtonStimulate1Visibility(visible);
                        SetButtonStore2Visibility(visible);
                        SetButtonStimulate2Visibility(visible);
                        btMask.Visible = false;
                    }
                    else
                    {
                        SetButtonStoreVisibility(visible);
                        SetButtonStimulateVisibility(visible);
                        SetButtonStore1Visibility(false);
                        SetButtonStimulate1Visibility(false);
                        SetButtonStore2Visibility(false);
                        SetButtonStimulate2Visibility(false);
                        btMask.Visible = false;
                    }

                    return;
            }
        }
        
        #endregion IAudiometerPanel

        #region IAudiometerPanelTone

        #region public ReasonForSpecialText GetReasonForSpecialText()
        public ReasonForSpecialText GetReasonForSpecialText()
        {
            // Returns the base class's ReasonForSpecialText property unchanged.
            return ReasonForSpecialText;
        }
        #endregion public ReasonForSpecialText GetReasonForSpecialText()

        #region public FrequencyEnableSilentMode
        public bool FrequencyEnableSilentMode
        {
            set
            {
                // Write-only pass-through to the frequency spinner's silent-mode flag.
                spinUpDownFrq.enableSilentMode = value;
            }
        }
        #endregion public FrequencyEnableSilentMode
        #region public void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        public void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
        }
        #endregion public void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)

        #region public virtual void SetButtonVisibility(ButtonId buttonId, bool showOrHide)
        /// <summary>
        /// Only the four numbered buttons can be toggled; any other id, Mask included, is silently
        /// ignored. A later UpdateVisibilities call overrides what is set here.
        /// </summary>
        public virtual void SetButtonVisibility(ButtonId buttonId, bool showOrHide)
        {
            switch (buttonId)
            {
                case ButtonId.Store1:
                    SetButtonStore1Visibility(showOrHide);
                    break;
                case ButtonId.Store2:
                    SetButtonStore2Visibility(showOrHide);
                    break;
                
                case ButtonId.Stimulate1:
                    SetButtonStimulate1Visibility(showOrHide);
                    break;
                case ButtonId.Stimulate2:
                    SetButtonStimulate2Visibility(showOrHide);
                    break;
            }
        }

        private void SetButtonStoreVisibility(bool visible)
        {
            btStore.Visible = visible;
        }

        private void SetButtonStore1Visibility(bool visible)
        {
            btStore1.Visible = visible;
        }

        private void SetButtonStore2Visibility(bool visible)
        {
            btStore2.Visible = visible;
        }

        private void SetButtonStimulateVisibility(bool visible)
        {
            btStimulate.Visible = visible;
        }

        private void SetButtonStimulate1Visibility(bool visible)
        {
            btStimulate1.Visible = visible;
        }

        private void SetButtonStimulate2Visibility(bool visible)
        {
            btStimulate2.Visible = visible;
        }
        #endregion public virtual void SetButtonVisibility(ButtonId buttonId, bool showOrHide)

        #region public void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        public void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            // Left and right ids go to the base overload that takes a side; the frequency id goes
            // to the overload that takes this panel's own spinner. Any other id throws.
            switch (spinUpDownId)
            {
                case SpinUpDownId.SpinUpDownLeft:
                    AddSpinUpDownEventListener(listener, RightLeft.Left, increase);
                    break;

                case SpinUpDownId.SpinUpDownRight:
                    AddSpinUpDownEventListener(listener, RightLeft.Right, increase);
                    break;
                case SpinUpDownId.SpinUpDownFrequency:
                    AddSpinUpDownEventListener(listener, spinUpDownFrq, increase);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(spinUpDownId), spinUpDownId, null);
            }
        }
        #endregion public void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener SpinUpDownId spinUpDownId)

        #region public void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        public void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            // To detach a listener, pass the same listener, id and increase flag that were used to
            // attach it.
            switch (spinUpDownId)
            {
                case SpinUpDownId.SpinUpDownLeft:
                    RemoveSpinUpDownEventListener(listener, RightLeft.Left, increase);
                    break;

                case SpinUpDownId.SpinUpDownRight:
                    RemoveSpinUpDownEventListener(listener, RightLeft.Right, increase);
                    break;
                case SpinUpDownId.SpinUpDownFrequency:
                    RemoveSpinUpDownEventListener(listener, spinUpDownFrq, increase);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(spinUpDownId), spinUpDownId, null);
            }
        }
        #endregion public void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        #region Buttons

        #region public void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)
        public void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)
        {
            // Only ids that GetButton maps reach a control, so btStore and btStimulate can't get
            // listeners through this route.
            Button button = GetButton(buttonId);
            AddButtonEventListener(listener, button, eventType);
        }
        #endregion public void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)

        #region public void RemoveButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)
        public void RemoveButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)
        {
            Button button = GetButton(buttonId);
            RemoveButtonEventListener(listener, button, eventType);
        }
        #endregion public void RemoveButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)

        #region public void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        public virtual void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            Button button = GetButton(buttonId);
            // Ids that GetButton doesn't map yield null and are skipped without error.
            if (button != null)
            {
                AddButtonEventListener(listener, button, eventType);
            }
        }
        #endregion public void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)

        #region public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            Button button = GetButton(buttonId);
            RemoveButtonEventListener(listener, button, eventType);
        }
        #endregion public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)

        #region private void AddButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)
        private void AddButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)
        {
            // Mouse event types other than Up and Down fall through and attach nothing, while the
            // hover and leave overload throws for an unknown type.
            switch (eventType)
            {
                case ButtonMouseEventType.Up:
                    button.MouseUp += listener;
                    break;
                case ButtonMouseEventType.Down:
                    button.MouseDown += listener;
                    break;
            }
        }
        #endregion private void AddButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)

        #region private void RemoveButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)
        private void RemoveButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)
        {
            switch (eventType)
            {
                case ButtonMouseEventType.Up:
                    button.MouseUp -= listener;
                    break;
                case ButtonMouseEventType.Down:
                    button.MouseDown -= listener;
                    break;
            }
        }
        #endregion private void RemoveButtonEventListener(MouseEventHandler listener, Button button, ButtonMouseEventType eventType)

        #region private void AddButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)
        private void AddButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)
        {
            switch (eventType)
            {
                case ButtonEventType.Hover:
                    button.MouseHover += listener;
                    break;
                case ButtonEventType.Leave:
                    button.MouseLeave += listener;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null);
            }
        }
        #endregion private void AddButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)

        #region private void RemoveButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)
        private void RemoveButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)
        {
            switch (eventType)
            {
                case ButtonEventType.Hover:
                    button.MouseHover -= listener;
                    break;
                case ButtonEventType.Leave:
                    button.MouseLeave -= listener;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null);
            }
        }
        #endregion private void RemoveButtonEventListener(EventHandler listener, Button button, ButtonEventType eventType)

        #region private Button GetButton(ButtonId id)
        /// <summary>
        /// Maps the public ids to the numbered and mask buttons; the unnumbered store and stimulate
        /// buttons have no id and return null.
        /// </summary>
        private Button GetButton(ButtonId id)
        {
            switch (id)
            {
                case ButtonId.Store1:
                    return btStore1;

                case ButtonId.Store2:
                    return btStore2;
                                
                case ButtonId.Mask:
                    return btMask;

                case ButtonId.Stimulate1:
                    return btStimulate1;

                case ButtonId.Stimulate2:
                    return btStimulate2;

                default:
                    return null;
            }
        }
        #endregion private Button GetButton(ButtonId id)
        #endregion Buttons

        #endregion IAudiometerPanelTone

        protected override void Dispose(bool disposing)
        {
            // Standard pattern: managed components are released only on an explicit Dispose, then
            // the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated: sizes, positions and texts come from the resource file. Both labels
        /// are children of the response indicator. Each SetChildIndex(…, 0) call moves its control
        /// to the front, so btMask ends up frontmost and the indicator rearmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelTone));
            this.midUnitLabel = new System.Windows.Forms.Label();
            this.midFreqLabel = new System.Windows.Forms.Label();
            this.patientResponsePanel = new BriteMex.Plugin.Aud.UI.GradientPatientResponsePanel();
            this.btStimulate = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.btStimulate1 = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.btStimulate2 = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.btStore = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.btStore1 = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.btStore2 = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.spinUpDownFrq = new BriteMex.Plugin.Aud.UI.SpinUpDown();
            this.btMask = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.patientResponsePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // midUnitLabel
            // 
            this.midUnitLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.midUnitLabel, "midUnitLabel");
            this.midUnitLabel.Name = "midUnitLabel";
            // 
            // midFreqLabel
            // 
            resources.ApplyResources(this.midFreqLabel, "midFreqLabel");
            this.midFreqLabel.BackColor = System.Drawing.Color.Transparent;
            this.midFreqLabel.Name = "midFreqLabel";
            // 
            // patientResponsePanel
            // 
            resources.ApplyResources(this.patientResponsePanel, "patientResponsePanel");
            this.patientResponsePanel.BackColor = System.Drawing.Color.Transparent;
            this.patientResponsePanel.Controls.Add(this.midUnitLabel);
            this.patientResponsePanel.Controls.Add(this.midFreqLabel);
            this.patientResponsePanel.Name = "patientResponsePanel";
            this.patientResponsePanel.PatientResponderSelection = BriteMex.Plugin.Aud.PatientResponderSelection.PushButton;
            // 
            // btStimulate
            // 
            resources.ApplyResources(this.btStimulate, "btStimulate");
            this.btStimulate.Name = "btStimulate";
            this.btStimulate.UseVisualStyleBackColor = true;
            // 
            // btStimulate1
            // 
            resources.ApplyResources(this.btStimulate1, "btStimulate1");
            this.btStimulate1.Name = "btStimulate1";
            this.btStimulate1.UseVisualStyleBackColor = true;
            // 
            // btStimulate2
            // 
            resources.ApplyResources(this.btStimulate2, "btStimulate2");
            this.btStimulate2.Name = "btStimulate2";
            this.btStimulate2.UseVisualStyleBackColor = true;
            // 
            // btStore
            // 
            resources.ApplyResources(this.btStore, "btStore");
            this.btStore.Name = "btStore";
            this.btStore.UseVisualStyleBackColor = true;
            // 
            // btStore1
            // 
            resources.ApplyResources(this.btStore1, "btStore1");
            this.btStore1.Name = "btStore1";
            this.btStore1.UseVisualStyleBackColor = true;
            // 
            // btStore2
            // 
            resources.ApplyResources(this.btStore2, "btStore2");
            this.btStore2.Name = "btStore2";
            this.btStore2.UseVisualStyleBackColor = true;
            // 
            // spinUpDownFrq
            // 
            this.spinUpDownFrq.ArrowSpacing = 8;
            this.spinUpDownFrq.DecreaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(59)))), ((int)(((byte)(149)))));
            this.spinUpDownFrq.enableSilentMode = false;
            this.spinUpDownFrq.IncreaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(59)))), ((int)(((byte)(149)))));
            resources.ApplyResources(this.spinUpDownFrq, "spinUpDownFrq");
            this.spinUpDownFrq.Name = "spinUpDownFrq";
            this.spinUpDownFrq.Orentation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // btMask
            // 
            resources.ApplyResources(this.btMask, "btMask");
            this.btMask.Name = "btMask";
            this.btMask.UseVisualStyleBackColor = true;
            // 
            // AudiometerPanelTone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.btMask);
            this.Controls.Add(this.btStimulate2);
            this.Controls.Add(this.spinUpDownFrq);
            this.Controls.Add(this.btStore2);
            this.Controls.Add(this.btStore1);
            this.Controls.Add(this.btStore);
            this.Controls.Add(this.btStimulate1);
            this.Controls.Add(this.btStimulate);
            this.Controls.Add(this.patientResponsePanel);
            this.Name = "AudiometerPanelTone";
            this.Controls.SetChildIndex(this.patientResponsePanel, 0);
            this.Controls.SetChildIndex(this.btStimulate, 0);
            this.Controls.SetChildIndex(this.btStimulate1, 0);
            this.Controls.SetChildIndex(this.btStore, 0);
            this.Controls.SetChildIndex(this.btStore1, 0);
            this.Controls.SetChildIndex(this.btStore2, 0);
            this.Controls.SetChildIndex(this.spinUpDownFrq, 0);
            this.Controls.SetChildIndex(this.btStimulate2, 0);
            this.Controls.SetChildIndex(this.btMask, 0);
            this.patientResponsePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
