/*
 * Wizard page that runs the firmware upgrade and shows its progress. Once the window handle
 * exists, and only if the upgrade has not already succeeded and the page is enabled, it shows a
 * wait cursor and queues the upgrade through BeginInvoke, so the upgrade starts after the form has
 * finished loading. Progress arrives through SetProgress, which either advances the bar or, at the
 * last step, shows a completion or failure message and enables Finish. Back and Next are never
 * enabled. Finish cleans up the upgrade, while Cancel cancels it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Utility;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    public sealed class FwUpgradeStatusForm : MyWizardBase, IJalvetroWizardPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly System.ComponentModel.Container components = null;
        private Label label1;
        private ProgressBar progressBarUpgrade;
        private Label label2;

        private readonly IFwUpgradeWizard _fwUpgrade;
        /// <summary>
        /// Backs FinishEnabled. It is set from the upgrade's state before the upgrade starts, and
        /// set to true when SetProgress reaches the last step.
        /// </summary>
        private bool _finishEnabled = false;

        public FwUpgradeStatusForm(IFwUpgradeWizard fwUpgrade, string helpNameSpace, string helpKeyword, string displayName)
        {
            _fwUpgrade = fwUpgrade;
            _fwUpgrade.DeviceDisconnected += new System.EventHandler(fwUpgrade_DeviceDisconnected);

            InitializeComponent();

            SetHelp(Controls, helpNameSpace, helpKeyword);

            Visible = false;

            label1.Font = SystemFonts.DialogFont;
            label2.Font = SystemFonts.DialogFont;

            HandleCreated += new System.EventHandler(FwUpgradeStatusForm_HandleCreated);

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FwUpgradeStatusForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBarUpgrade = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // progressBarUpgrade
            // 
            resources.ApplyResources(this.progressBarUpgrade, "progressBarUpgrade");
            this.progressBarUpgrade.BackColor = System.Drawing.Color.FromArgb(71, 111, 214);
            this.progressBarUpgrade.Name = "progressBarUpgrade";
            // 
            // FwUpgradeStatusForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(71, 111, 214);
            this.Controls.Add(this.progressBarUpgrade);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            resources.ApplyResources(this, "$this");
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "FwUpgradeStatusForm";
            this.ResumeLayout(false);
        }


        private void FwUpgradeStatusForm_HandleCreated(object sender, System.EventArgs e)
        {
            // This check stops a page whose handle is created again after a successful upgrade
            // from starting a second upgrade.
            if (!_fwUpgrade.Upgraded && Enabled)
            {
                Cursor = Cursors.WaitCursor;

                OnBtnEnableChanged();

                BeginInvoke(new FwUpgradeDelegate(InvokeFwUpgrade));
            }
        }


        // called asynchronously from the handle-created handler (awaiting form completely loaded)
        private void InvokeFwUpgrade()
        {
            progressBarUpgrade.Visible = true;

            // Refresh and DoEvents let the progress bar and labels paint before UpgradeFirmware
            // runs, because it is called directly on the UI thread here.
            Refresh();

            OdsTrace.Instance.WriteVerbose("InvokeFwUpgrade - DoEvents() - BEGIN");
            Application.DoEvents();
            OdsTrace.Instance.WriteVerbose("InvokeFwUpgrade - DoEvents() - END");

            _finishEnabled = _fwUpgrade.Upgraded;

            _fwUpgrade.UpgradeFirmware();
        }


        private delegate void FwUpgradeDelegate();

        private void fwUpgrade_DeviceDisconnected(object sender, System.EventArgs e)
        {
            ShowMe = false;
            Visible = false;
        }

        public void SetProgress(int max, int val, string description)
        {
            progressBarUpgrade.Maximum = max;

            if (val >= max)
            {
                progressBarUpgrade.Value = max;

                // A last step with max of 1 signals failure. For example, SetProgress(1, 1,
                // message) shows the message plus the retry hint and hides the bar, while
                // SetProgress(100, 100, text) shows completion and marks the upgrade done. In both
                // cases Finish becomes enabled.
                if (max != 1)
                {
                    label1.Text = StringResource.UpgradeCompleted;
                    _finishEnabled = _fwUpgrade.Upgraded = true;
                }
                else
                {
                    label1.Text = description + "\r\n\r\n" + StringResource.ClickBackToRetry;
                    progressBarUpgrade.Visible = false;
                    _finishEnabled = true;
                }
                label2.Text = string.Empty;

                OnBtnEnableChanged();

                Cursor = Cursors.Default;
            }
            else
            {
                // ProgressBar.Value throws for values outside Minimum..Maximum, so val must not be
                // negative here.
                progressBarUpgrade.Value = val;
                label1.Text = description;
            }
            Refresh();
        }

        #region IJalvetroWizardPage Members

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
                return false;
            }
        }

        public override bool FinishEnabled
        {
            get
            {
                return _finishEnabled;
            }
        }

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
            _fwUpgrade.CleanUp();
            return true;
        }

        public override void Cancel()
        {
            // Unlike Finish, which only cleans up, Cancel stops the running upgrade.
            _fwUpgrade.CancelUpgrade();
        }

        #endregion
    }
}
