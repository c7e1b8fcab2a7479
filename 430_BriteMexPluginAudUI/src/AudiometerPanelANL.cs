using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// modified AudiometerPanel with additional controls for ANL test
    /// </summary>
    public class AudiometerPanelANL : AudiometerPanelBase, IAudiometerPanelANL
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal rightVUMeter;
        private BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal leftVUMeter;
        private ButtonNoDlgKeys buttonStore;

        /// <summary>
        /// SetChannelInfo reads Config.GeneralMeasurementSettings, so Config must be set before any
        /// channel info is passed in.
        /// </summary>
        public AudiometerPanelANL(IConfiguration config) : base(config)
        {
            InitializeComponent();
            PerformLayout();   // We need this so that we can center the counter            

            Config = config;
        }

        /// <summary>
        /// Only leftVUMeter is tested. rightVUMeter and buttonStore are created in the same
        /// InitializeComponent, so one check covers all three.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            
            // OnLayout gets called before constructor (which calls InitializeComponent)
            // so at this point leftVUmeter is null.
            if (this.leftVUMeter == null)
            {
                return;
            }

            // Align the VU meter with the "My Gain" GradientControl
            this.leftVUMeter.Left = this.GradientCtrlLeft.Left - 8;
            // Each meter is 8 px wider than its gain control. The left one starts 8 px earlier,
            // and the right one ends 8 px later.
            this.leftVUMeter.Width = this.GradientCtrlLeft.Width + 8;
            this.rightVUMeter.Left = this.GradientCtrlRight.Left;
            this.rightVUMeter.Width = this.GradientCtrlRight.Width + 8;
        }

        public void VuMeter(float dBLeft, float dBRight)
        {
            leftVUMeter.Value = dBLeft;
            rightVUMeter.Value = dBRight;
        }

        /// <summary>
        /// This exposes the button so callers can attach their own handlers. This class adds none.
        /// </summary>
        public Button storeButton
        {
            get { return buttonStore; }
        }

        /// <summary>
        /// Each ear's meter is hidden when its intensity is null or empty, or when manual entry is
        /// on, and shown otherwise. A RightLeft other than Right or Left throws only after
        /// base.SetChannelInfo has already run.
        /// </summary>
        public override void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking)
        {
            base.SetChannelInfo(rightOrLeft, intensity, routing, masking);
            // for ANL, we only change the VU meters here, button visibility (store button) is decided later
            switch (rightOrLeft)
            {
                case RightLeft.Right:
                    // we store empty string in dBSPLPerSecondText in mode manual entry so we know how to show the meter
                    if (string.IsNullOrEmpty(intensity) || Config.GeneralMeasurementSettings.ManualEntry)
                    {
                        // disable
                        rightVUMeter.Visible = false;
                    }
                    else
                    {
                        // enable
                        rightVUMeter.Visible = true;
                    }
                    break;
                case RightLeft.Left:
                    // we store empty string in dBSPLPerSecondText in mode manual entry so we know how to show the meter
                    if (string.IsNullOrEmpty(intensity) || Config.GeneralMeasurementSettings.ManualEntry)
                    {
                        // disable
                        leftVUMeter.Visible = false;
                    }
                    else
                    {
                        // enable
                        leftVUMeter.Visible = true;
                    }
                    break;
                default:

                    throw new ArgumentException("Unknown RightLeft: " + rightOrLeft);
            }
        }

        /// <summary>
        /// used for ANL/BNL only right now
        /// </summary>
        public override BriteMex.Plugin.Aud.BinauralMode BinauralMode
        {
            get
            {
                return base.BinauralMode;
            }
            set
            {
                // Each real change swaps the meters once. Without this check, setting the same
                // mode again would swap them back.
                if (BinauralMode == value)
                    return;

                base.BinauralMode = value;
                SwapVuMeters();
            }
        }

        /// <summary>
        /// The store button follows the shared controls' visibility. SetChannelInfo never touches
        /// it.
        /// </summary>
        public override bool ControlsVisible
        {
            set
            {
                base.ControlsVisible = value;

                buttonStore.Visible = value;
            }
        }

        /// <summary>
        /// All four values are read before any is written, since swapping in place would copy an
        /// already overwritten value back. Anchors move with the locations so that each meter
        /// resizes as the other did.
        /// </summary>
        private void SwapVuMeters()
        {
            AnchorStyles leftAnchor = leftVUMeter.Anchor;
            AnchorStyles rightAnchor = rightVUMeter.Anchor;
            Point leftLocation = leftVUMeter.Location;
            Point rightLocation = rightVUMeter.Location;

            leftVUMeter.Anchor = rightAnchor;
            rightVUMeter.Anchor = leftAnchor;
            leftVUMeter.Location = rightLocation;
            rightVUMeter.Location = leftLocation;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelANL));
            this.rightVUMeter = new BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal();
            this.leftVUMeter = new BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal();
            this.buttonStore = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.SuspendLayout();
            //
            // rightVUMeter
            //
            resources.ApplyResources(this.rightVUMeter, "rightVUMeter");
            this.rightVUMeter.Maximum = 3F;
            this.rightVUMeter.Minimum = -20F;
            this.rightVUMeter.Name = "rightVUMeter";
            this.rightVUMeter.Value = -40F;
            //
            // leftVUMeter
            //
            resources.ApplyResources(this.leftVUMeter, "leftVUMeter");
            this.leftVUMeter.Maximum = 3F;
            this.leftVUMeter.Minimum = -20F;
            this.leftVUMeter.Name = "leftVUMeter";
            this.leftVUMeter.Value = -40F;
            //
            // buttonStore
            //
            resources.ApplyResources(this.buttonStore, "buttonStore");
            this.buttonStore.Name = "buttonStore";
            this.buttonStore.UseVisualStyleBackColor = true;
            //
            // AudiometerPanelANL
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.buttonStore);
            this.Controls.Add(this.leftVUMeter);
            this.Controls.Add(this.rightVUMeter);
            this.Name = "AudiometerPanelANL";
            this.Controls.SetChildIndex(this.rightVUMeter, 0);
            this.Controls.SetChildIndex(this.leftVUMeter, 0);
            this.Controls.SetChildIndex(this.buttonStore, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
