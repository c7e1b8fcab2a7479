/*
 * Wizard page for the firmware upgrade that is shown disabled and only offers Next; both Finish
 * and Cancel hand off to the upgrade's CleanUp. When the upgrade reports that the device was
 * disconnected, the page hides itself and clears ShowMe so the wizard's ShowPage check skips it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    public class FwUpgradeCancelForm : WizardBase, IJalvetroWizardPage
    {
        private Container components = null;
        private Label label1;

        private IFwUpgradeWizard fwUpgrade;

        public FwUpgradeCancelForm(IFwUpgradeWizard fwUpgrade, string helpNameSpace, string helpKeyword, string displayName)
        {
            this.fwUpgrade = fwUpgrade;
            // The handler is subscribed before the controls are created, so a disconnect is
            // handled from construction on; it only changes ShowMe and visibility.
            this.fwUpgrade.DeviceDisconnected += new System.EventHandler(fwUpgrade_DeviceDisconnected);

            InitializeComponent();

            label1.Font = SystemFonts.DialogFont;

            SetHelp(Controls, helpNameSpace, helpKeyword);

            // Disabling the page also disables its child controls, so the page takes no input and
            // only shows its text.
            Enabled = false;

            Text = string.Format(StringResource.UpgradeFirmware, displayName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FwUpgradeCancelForm));
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = FlatStyle.System;
            this.label1.Name = "label1";
            // 
            // FwUpgradeCancelForm
            // 
            this.BackColor = Color.FromArgb(71, 111, 214);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.ForeColor = Color.White;
            this.Name = "FwUpgradeCancelForm";
            this.ResumeLayout(false);

        }

        private void fwUpgrade_DeviceDisconnected(object sender, System.EventArgs e)
        {
            ShowMe = false;
            Visible = false;
        }

        #region IWizardPage Members

        public override bool PreviousEnabled
        {
            get
            {
                return false;
            }
        }

        public override bool NextEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool FinishEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reflects ShowMe, which the disconnect handler clears to take this page out of the
        /// sequence.
        /// </summary>
        public override bool ShowPage
        {
            get
            {
                return ShowMe;
            }
        }

        public override bool Next()
        {
            return true;
        }

        public override bool Back()
        {
            return true;
        }

        public override bool Finish()
        {
            // Finish cleans up the upgrade in the same way as Cancel.
            fwUpgrade.CleanUp();
            return true;
        }


        public override void Cancel()
        {
            fwUpgrade.CleanUp();
        }


        #endregion
    }
}
