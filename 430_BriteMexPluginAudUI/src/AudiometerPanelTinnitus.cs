/*
 * Extends the tone audiometer panel with octave-up and octave-down buttons for tinnitus testing.
 * Button handling is layered: click-listener registration and visibility requests first go to the
 * tone panel. After that, requests for the two octave IDs are applied directly to the new buttons.
 * OnLayout places both buttons at the tone panel's right-side coordinate. Every SetSymbols call
 * discards the supplied symbols.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// modified AudiometerPanelTone
    /// </summary>
    public class AudiometerPanelTinnitus : AudiometerPanelTone, IAudiometerPanelTinnitus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ButtonNoDlgKeys octDownButton;
        private ButtonNoDlgKeys octUpButton;

        public AudiometerPanelTinnitus(IConfiguration config) : base(config)
        {
            // This constructor has no separate PerformLayout call. InitializeComponent ends with
            // PerformLayout, which runs OnLayout once the buttons exist.
            InitializeComponent();            
        }

        protected AudiometerPanelTinnitus() : base() // occurs on abstract class bc we need "isDesignerMode = !DesignMode; Config = null;", not for usage!
        {
            InitializeComponent(); 
        }

        public override void SetSymbols(Image symbolLeft, Image symbolRight, IEmfSymbolVM emfSymbolLeft,
            IEmfSymbolVM emfSymbolRight)
        {
            // The caller's images and EMF symbols are dropped; the base always receives four
            // nulls.
            base.SetSymbols(null, null, null, null);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Layout can run before InitializeComponent has created the buttons. After the guard,
            // both buttons are set to leftCoordinateForRightSide.
            if (this.octUpButton == null || this.octDownButton == null)
                return;

            // align the octave buttons to the right audiometer panel
            this.octUpButton.Left = leftCoordinateForRightSide;
            this.octDownButton.Left = leftCoordinateForRightSide;
        }

        public override void AddButtonEventListener(EventHandler listener, Plugin.Aud.ButtonId buttonId, ButtonEventType eventType)
        {
            // The base registration runs on every call. Click listeners for the two octave IDs are
            // also attached directly to those buttons. Other event types return early, and other
            // IDs stop at the null check.
            base.AddButtonEventListener(listener, buttonId, eventType);

            if (eventType != ButtonEventType.Click)
                return;

            Button b = GetButton(buttonId);
            if (b != null)
                b.Click += listener;
        }

        public override void SetButtonVisibility(Plugin.Aud.ButtonId buttonId, bool showOrHide)
        {
            base.SetButtonVisibility(buttonId, showOrHide);

            // Only the two octave IDs change state here; every other ID is left to the base call
            // above.
            switch (buttonId)
            {
                case ButtonId.OctaveUp:
                    this.octUpButton.Visible = showOrHide;
                    break;
                case ButtonId.OctaveDown:
                    this.octDownButton.Visible = showOrHide;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns one of the two octave buttons, or null for any other ID.
        /// </summary>
        private Button GetButton(Plugin.Aud.ButtonId id) 
        {
            switch (id)
            {
                case ButtonId.OctaveUp:
                    return this.octUpButton;

                case ButtonId.OctaveDown:
                    return this.octDownButton;

                default:
                    return null;
            }
        }

        public void EnableOrDisableButtonUp(bool enable)
        {
            // Enabled state is separate from SetButtonVisibility, so a visible button can still be
            // disabled.
            octUpButton.Enabled = enable;
        }

        public void EnableOrDisableButtonDown(bool enable)
        {
            octDownButton.Enabled = enable;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelTinnitus));
            this.octDownButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.octUpButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.SuspendLayout();
            //
            // octDownButton
            //
            resources.ApplyResources(this.octDownButton, "octDownButton");
            this.octDownButton.Name = "octDownButton";
            this.octDownButton.UseVisualStyleBackColor = true;
            //
            // octUpButton
            //
            resources.ApplyResources(this.octUpButton, "octUpButton");
            this.octUpButton.Name = "octUpButton";
            this.octUpButton.UseVisualStyleBackColor = true;
            //
            // AudiometerPanelTinnitus
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.octUpButton);
            this.Controls.Add(this.octDownButton);
            this.Name = "AudiometerPanelTinnitus";
            this.Controls.SetChildIndex(this.octDownButton, 0);
            this.Controls.SetChildIndex(this.octUpButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
