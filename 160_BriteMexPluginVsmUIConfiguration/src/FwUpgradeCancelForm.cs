using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationWizards
{
    /// <summary>
    /// The page that tells the firmware found on the device and the firmware the program needs,
    /// and lets the user start the upgrade (Next) or leave it (Cancel). Activating it connects to
    /// the device (CheckFirmware); with the battery low the upgrade is not offered.
    /// </summary>
    public class FwUpgradeCancelForm : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly Label headingLabel = new Label();
        private readonly Label label1 = new Label();

        private readonly IFwUpgrade fwUpgrade;
        private readonly bool configurationWiz;
        private readonly IDeviceDisplayInfo deviceDisplayInfo;

        public FwUpgradeCancelForm(IFwUpgrade fwUpgrade, bool configurationWiz, IDeviceDisplayInfo deviceDisplayInfo, string helpNameSpace, string helpKeyword)
        {
            this.fwUpgrade = fwUpgrade;
            this.configurationWiz = configurationWiz;
            this.deviceDisplayInfo = deviceDisplayInfo;

            headingLabel.Dock = DockStyle.Top;
            headingLabel.Height = 32;
            headingLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            label1.Dock = DockStyle.Fill;
            Controls.Add(label1);
            Controls.Add(headingLabel);
            BackColor = Color.FromArgb(71, 111, 214);
            ForeColor = Color.White;
            SetHelp(Controls, helpNameSpace, helpKeyword);

            Text = String.Format(OdsResourceManager.Instance.GetString("strUpgradeFirmware"), deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            headingLabel.Text = Text;
        }

        public override void Activate()
        {
            fwUpgrade.CheckFirmware();
            ShowState();
            base.Activate();
        }

        private void ShowState()
        {
            if (fwUpgrade.BatteryLow || fwUpgrade.DeviceStatus != null)
            {
                label1.Text = fwUpgrade.DeviceStatus;
            }
            else if (fwUpgrade.NewFwArgs != null)
            {
                label1.Text = String.Format(OdsResourceManager.Instance.GetString("strNewFirmware"),
                    deviceDisplayInfo.SelectedDeviceTypeDisplayName, fwUpgrade.NewFwArgs.CurrentVersion, fwUpgrade.NewFwArgs.RequiredVersion);
            }
            else
            {
                label1.Text = String.Format(OdsResourceManager.Instance.GetString("strFirmwareUpToDate"), deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            }
            OnBtnEnableChanged();
        }

        /// <summary>The upgrade is offered for a newer firmware, with the battery not low.</summary>
        public override bool NextEnabled
        {
            get { return fwUpgrade.NewFwArgs != null && fwUpgrade.DeviceStatus == null; }
        }

        public override bool PreviousEnabled
        {
            get { return configurationWiz; }
        }

        /// <summary>Outside the configuration wizard the user may leave here.</summary>
        public override bool FinishEnabled
        {
            get { return !configurationWiz; }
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
