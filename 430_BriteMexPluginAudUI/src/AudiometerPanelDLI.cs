/*
 * Provides the audiometer control panel for the DLI view. The panel holds a frequency spin control
 * and a patient response panel that carries the frequency readout, with a Stimulate and a Store
 * button beside them. Callers drive it through the IAudiometerPanelDLI members, which attach
 * listeners to the inner buttons and spin control, set the frequency text and switch controls on
 * or off. OnLayout recomputes positions on every layout pass: it centres the spin control and
 * response panel, then places each button midway in the free space beside them, using coordinates
 * supplied by the base class. The response display is refreshed from the configuration and from
 * the base class's left and right routing whenever visibility changes or PatientResponse is
 * called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{

    public class AudiometerPanelDLI : AudiometerPanelBase, IAudiometerPanelDLI
    {
        private IContainer components;
        private Label midUnitLabel;
        private Label midFreqLabel;
        private GradientPatientResponsePanel patientResponsePanel;
        private ButtonNoDlgKeys btStore;
        private SpinUpDown spinUpDownFrq;
        private ButtonNoDlgKeys btStimulate;

        public AudiometerPanelDLI(IConfiguration config)
            : base(config)
        {

            // This call is required by the Windows Forms Designer.
            InitializeComponent();
            VisibleChanged += AudiometerPanelDLI_VisibleChanged;
            PerformLayout();
        }

        /// <summary>
        /// Builds an instance without calling InitializeComponent, so every child control stays
        /// null; OnLayout's null check keeps such an instance from failing during layout.
        /// </summary>
        private AudiometerPanelDLI()
        {
        }
        
        /// <summary>
        /// Pushes the current configuration and the routing of the left and right gradient controls
        /// from the base class into the response panel so it can redraw the response state.
        /// </summary>
        private void SetPatientResponse()
        {
            patientResponsePanel.PatientResponse(Config, GradientCtrlLeft.Routing, GradientCtrlRight.Routing);
        }

        private void AudiometerPanelDLI_VisibleChanged(object sender, EventArgs e)
        {
            SetPatientResponse();
        }

        /// <summary>
        /// Reloads the responder selection from the advanced transducer setup before redrawing, so
        /// a configuration change takes effect on the next response update.
        /// </summary>
        public override void PatientResponse(bool? leftResponseOn, bool? rightResponseOn)
        {
            patientResponsePanel.PatientResponderSelection = Config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            SetPatientResponse();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Layout can run before InitializeComponent has created the child controls, and the
            // code below dereferences all of them.
            if (patientResponsePanel == null)
                return;

            int buttonStoreLeftLocation;
            int buttonStimulateLeftLocation;
            int buttonStimulateRightLocation;
            int buttonTotalRightLocation;

            // With the spin control shown, the spin control and the response panel are centred
            // together as one group. Example: Width 400, panel 100, spin 80, margins 3 and 3 give
            // totalWidth 186, so the spin control starts at 107 and the panel at 193, ending at
            // 293.
            if (spinUpDownFrq.Visible)
            {
                int margin = spinUpDownFrq.Margin.Right + patientResponsePanel.Margin.Left;
                int totalWidth = patientResponsePanel.Width + spinUpDownFrq.Width + margin;
                spinUpDownFrq.Left = (Width - totalWidth) / 2;
                patientResponsePanel.Left = spinUpDownFrq.Right + margin;
                buttonStoreLeftLocation = patientResponsePanel.Right;
                buttonStimulateLeftLocation = spinUpDownFrq.Left;
            }
            else
            {
                // Without the spin control, only the response panel is centred, and both buttons
                // take their inner edge from it.
                patientResponsePanel.Left = Width / 2 - patientResponsePanel.Width / 2;
                buttonStoreLeftLocation = patientResponsePanel.Right;
                buttonStimulateLeftLocation = patientResponsePanel.Left;
            }

            // Each button is centred in the gap between a base-class coordinate and the group
            // edge. Example: a base coordinate of 20, an edge of 107 and a 60-wide button give 20
            // + (87 - 60) / 2 = 33.
            buttonStimulateRightLocation = GetCoordinateFromLeftSpinUpDown(RightLeft.Left);
            buttonTotalRightLocation = GetCoordinateFromRightSpinUpDown(RightLeft.Right);
            if (btStimulate.Visible)
                btStimulate.Left = buttonStimulateRightLocation + (buttonStimulateLeftLocation - buttonStimulateRightLocation - btStimulate.Width) / 2;
            if (btStore.Visible)
                btStore.Left = buttonStoreLeftLocation + (buttonTotalRightLocation - buttonStoreLeftLocation - btStore.Width) / 2;
        }

        #region IAudiometerPanelDLI implementation
        /// <summary>
        /// Skips unchanged text, and calls Update so the label repaints at once instead of waiting
        /// for the next paint message.
        /// </summary>
        public void SetFrequency(String value)
        {
            if (midFreqLabel.Text != value)
            {
                midFreqLabel.Text = value;
                midFreqLabel.Update();
            }
        }
        /// <summary>
        /// Only a few button and event pairs are wired; any other combination is ignored without
        /// error.
        /// </summary>
        public void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            switch (eventType)
            {
                case ButtonEventType.MouseEnter:
                    // A MouseEnter request is attached to the Stimulate button's MouseHover event,
                    // which fires after the pointer rests on the button rather than as it enters.
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseHover += listener;
                    break;

                case ButtonEventType.MouseLeave:
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseLeave += listener;
                    break;

                // Click listeners are supported for Store only.
                case ButtonEventType.Click:
                    switch (buttonId)
                    {
                        case ButtonId.Store:
                            btStore.Click += listener;
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Mirrors AddButtonEventListener pair for pair, so a listener is detached from the same
        /// button event it was attached to.
        /// </summary>
        public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            switch (eventType)
            {
                case ButtonEventType.MouseEnter:
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseHover -= listener;
                    break;

                case ButtonEventType.MouseLeave:
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseLeave -= listener;
                    break;

                case ButtonEventType.Click:
                    switch (buttonId)
                    {
                        case ButtonId.Store:
                            btStore.Click -= listener;
                            break;
                    }
                    break;
            }
        }
        public void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Frequency:
                    base.AddSpinUpDownEventListener(listener, spinUpDownFrq, increase);
                    break;
            }
        }
        public void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Frequency:
                    base.RemoveSpinUpDownEventListener(listener, spinUpDownFrq, increase);
                    break;
            }
        }
        /// <summary>
        /// Store and Save both map to the single Store button for MouseClick; mouse up and down
        /// apply only to Stimulate.
        /// </summary>
        public void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType)
        {
            switch (eventType)
            {
                case ButtonMouseEventType.MouseUp:
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseUp += listener;
                    break;

                case ButtonMouseEventType.MouseDown:
                    if (buttonId == ButtonId.Stimulate)
                        btStimulate.MouseDown += listener;
                    break;

                case ButtonMouseEventType.MouseClick:
                    switch (buttonId)
                    {
                        case ButtonId.Store:
                        case ButtonId.Save:
                            btStore.MouseClick += listener;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Store and Save share the Store button, so hiding either hides both; OnLayout positions
        /// only the buttons that are visible.
        /// </summary>
        public void SetButtonVisibility(ButtonId buttonId, bool showOrHide)
        {
            switch (buttonId)
            {
                case ButtonId.Store:
                case ButtonId.Save:
                    btStore.Visible = showOrHide;
                    break;
                case ButtonId.Stimulate:
                    btStimulate.Visible = showOrHide;
                    break;
            }
        }

        /// <summary>
        /// Write-only; OnLayout reads the spin control's visibility to choose between centring the
        /// group and centring the response panel alone.
        /// </summary>
        public bool IsFrequencySpinUpDownVisible
        {
            set { spinUpDownFrq.Visible = value; }
        }
        #endregion
        
        #region Dispose and Designer code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer-generated setup: the two labels sit inside the response panel, and positions
        /// and sizes come from the resource file. The SetChildIndex calls leave btStimulate at the
        /// front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelDLI));
            this.midUnitLabel = new System.Windows.Forms.Label();
            this.midFreqLabel = new System.Windows.Forms.Label();
            this.patientResponsePanel = new BriteMex.Plugin.Aud.UI.GradientPatientResponsePanel();
            this.btStore = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.spinUpDownFrq = new BriteMex.Plugin.Aud.UI.SpinUpDown();
            this.btStimulate = new BriteMex.GuiTools.ButtonNoDlgKeys();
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
            this.patientResponsePanel.PatientResponderSelection = BriteMex.Plugin.Aud.PatientResponderSelection.DynamicResponse;
            // 
            // btStore
            // 
            resources.ApplyResources(this.btStore, "btStore");
            this.btStore.Name = "btStore";
            this.btStore.UseVisualStyleBackColor = true;
            // 
            // spinUpDownFrq
            // 
            this.spinUpDownFrq.ArrowSpacing = 8;
            this.spinUpDownFrq.DecreaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(59)))), ((int)(((byte)(149)))));
            this.spinUpDownFrq.IncreaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(59)))), ((int)(((byte)(149)))));
            resources.ApplyResources(this.spinUpDownFrq, "spinUpDownFrq");
            this.spinUpDownFrq.Name = "spinUpDownFrq";
            this.spinUpDownFrq.Orentation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // btStimulate
            // 
            resources.ApplyResources(this.btStimulate, "btStimulate");
            this.btStimulate.Name = "btStimulate";
            this.btStimulate.UseVisualStyleBackColor = true;
            // 
            // AudiometerPanelDLI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.btStimulate);
            this.Controls.Add(this.spinUpDownFrq);
            this.Controls.Add(this.btStore);
            this.Controls.Add(this.patientResponsePanel);
            this.Name = "AudiometerPanelDLI";
            this.Controls.SetChildIndex(this.patientResponsePanel, 0);
            this.Controls.SetChildIndex(this.btStore, 0);
            this.Controls.SetChildIndex(this.spinUpDownFrq, 0);
            this.Controls.SetChildIndex(this.btStimulate, 0);
            this.patientResponsePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
