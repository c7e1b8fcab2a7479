/*
 * Provides the first page of the configuration-mode firmware wizard, which asks the user to switch
 * on the device and confirm with a check box. Next is enabled only while the box is checked. Next
 * also disables the page and shows a wait cursor, and re-enabling the page clears the box again.
 * Finish, Cancel and Dispose each call CleanUp on the shared IFwUpgrade, and Activate fills the
 * texts in with the selected device's display name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationWizards {
    /// <summary>
    /// Summary description for VerifySpeechLinkForm.
    /// </summary>
    public class VerifySpeechLinkForm : BriteMex.Utility.WizardBase , IJalvetroWizardPage
    {
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Label headingLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox1;

        /// <summary>
        /// Shared controller whose CleanUp removes service listeners and disconnects.
        /// </summary>
        private IFwUpgrade fwUpgrade;
        private IDeviceDisplayInfo deviceDisplayInfo;

        public VerifySpeechLinkForm(IFwUpgrade fwUpgrade, IDeviceDisplayInfo deviceDisplayInfo, string helpNameSpace, string helpKeyword)
        {
            this.fwUpgrade = fwUpgrade;
            this.deviceDisplayInfo = deviceDisplayInfo;

            InitializeComponent();
            SetHelp(this.Controls, helpNameSpace, helpKeyword);

            // The title includes the display name of the selected device type.
            this.Text = String.Format(OdsResourceManager.Instance.GetString("strCheckingSpeechLink"), this.deviceDisplayInfo.SelectedDeviceTypeDisplayName);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // CleanUp runs before base disposal whether or not disposing is true.
            fwUpgrade.CleanUp();

            if( disposing )
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerifySpeechLinkForm));
            this.headingLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // headingLabel
            // 
            resources.ApplyResources(this.headingLabel, "headingLabel");
            this.headingLabel.Name = "headingLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // VerifySpeechLinkForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.headingLabel);
            resources.ApplyResources(this, "$this");
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "VerifySpeechLinkForm";
            this.EnabledChanged += new System.EventHandler(this.VerifySpeechLinkForm_EnabledChanged);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Restores label1 from the form's resources and shows the check box again, unchecked.
        /// </summary>
        private void ReInitialize()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VerifySpeechLinkForm));
            label1.Text = resources.GetString("label1.Text");
            checkBox1.Checked = false;
            checkBox1.Visible = true;
        }

        /// <summary>
        /// Runs when Next has disabled the page and it is later enabled again: the box is cleared
        /// and the cursor reset, so the user must confirm again before Next is enabled.
        /// </summary>
        private void VerifySpeechLinkForm_EnabledChanged(object sender, System.EventArgs e)
        {
            if (this.Enabled)
            {
                this.checkBox1.Focus();
                this.checkBox1.Checked = false;
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        #region WizardBase overrides
        public override bool NextEnabled { get { 
            if (this.checkBox1.Checked)
                return true;
            return false;
        } }

        /// <summary>
        /// Returns true only when the box is checked. The refresh repaints the disabled state and
        /// the wait cursor before control returns to the caller.
        /// </summary>
        public override bool Next()
        {
            if (this.checkBox1.Checked)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                this.Enabled = false;
                this.Refresh();
                return true;
            }
            return false;
        }

        public override bool Finish() { 
            fwUpgrade.CleanUp();
            return true; 
        }
        public override void Cancel()   { 
            fwUpgrade.CleanUp(); 
        }
        /// <summary>
        /// The texts are set on every activation, so they follow the current device selection.
        /// </summary>
        public override void Activate() { 
            label1.Text = String.Format(OdsResourceManager.Instance.GetString("strSwitchOnAndClickNext"), this.deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            checkBox1.Text = String.Format(OdsResourceManager.Instance.GetString("strDeviceReady"), this.deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            base.Activate(); 
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Each change of the box signals that the button state may have changed, because
        /// NextEnabled depends on the box.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            OnBtnEnableChanged();
        }
 
        #endregion
    }
}
