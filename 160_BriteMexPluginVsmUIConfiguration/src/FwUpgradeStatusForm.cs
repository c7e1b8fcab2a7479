/*
 * A wizard page that runs the firmware upgrade synchronously inside Activate and displays its
 * progress. SetProgress may be called from any thread and re-posts itself onto the UI thread.
 * Activate clears finished, refreshes the buttons, runs UpgradeFirmware, sets Upgraded and
 * finished, and then refreshes the buttons again so that Finish turns on. Finish and Cancel both
 * call CleanUp on the shared upgrade object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationWizards
{
    /// <summary>
    /// The page that runs the firmware upgrade when it is shown and reports its progress
    /// (SetProgress, called for each chunk sent). Back and Next stay disabled; Finish becomes
    /// available when the run has ended.
    /// </summary>
    public class FwUpgradeStatusForm : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly Label headingLabel = new Label();
        private readonly Label label1 = new Label();
        private readonly ProgressBar progressBarUpgrade = new ProgressBar();

        private readonly IFwUpgrade fwUpgrade;
        private bool finished;

        public FwUpgradeStatusForm(IFwUpgrade fwUpgrade, bool configurationWiz, IDeviceDisplayInfo deviceDisplayInfo, string helpNameSpace, string helpKeyword)
        {
            this.fwUpgrade = fwUpgrade;

            headingLabel.Dock = DockStyle.Top;
            headingLabel.Height = 32;
            headingLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            progressBarUpgrade.Dock = DockStyle.Top;
            label1.Dock = DockStyle.Fill;
            // Docked controls lay out in the reverse of the order they were added. The heading,
            // added last, takes the top edge, the progress bar sits below it, and label1 fills the
            // rest.
            Controls.Add(label1);
            Controls.Add(progressBarUpgrade);
            Controls.Add(headingLabel);
            BackColor = Color.FromArgb(71, 111, 214);
            ForeColor = Color.White;
            SetHelp(Controls, helpNameSpace, helpKeyword);

            Text = String.Format(OdsResourceManager.Instance.GetString("strUpgradeFirmware"), deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            headingLabel.Text = Text;
        }

        /// <summary>Shows step of totalSteps with its description.</summary>
        public void SetProgress(int totalSteps, int step, string description)
        {
            if (InvokeRequired)
            {
                // Re-enters SetProgress on the UI thread and returns, so the controls are never
                // touched from the calling thread.
                BeginInvoke(new Action<int, int, string>(SetProgress), totalSteps, step, description);
                return;
            }
            // Maximum is kept at least 1 and Value is clamped into 0..Maximum, as ProgressBar
            // requires. For example, totalSteps 0 with step 3 gives Maximum 1 and Value 1, and
            // step -2 gives Value 0.
            progressBarUpgrade.Maximum = Math.Max(totalSteps, 1);
            progressBarUpgrade.Value = Math.Min(Math.Max(step, 0), progressBarUpgrade.Maximum);
            label1.Text = description;
        }

        public override void Activate()
        {
            base.Activate();
            // Finish must stay off while UpgradeFirmware runs, so finished is cleared and the
            // wizard re-queries the buttons before the upgrade starts.
            finished = false;
            OnBtnEnableChanged();
            fwUpgrade.UpgradeFirmware();
            fwUpgrade.Upgraded = true;
            finished = true;
            OnBtnEnableChanged();
        }

        public override bool PreviousEnabled
        {
            get { return false; }
        }

        public override bool NextEnabled
        {
            get { return false; }
        }

        public override bool FinishEnabled
        {
            get { return finished; }
        }

        public override bool Finish()
        {
            fwUpgrade.CleanUp();
            return true;
        }

        public override void Cancel()
        {
            fwUpgrade.CleanUp();
        }
    }
}
