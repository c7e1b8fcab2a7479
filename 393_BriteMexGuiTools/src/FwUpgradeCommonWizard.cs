using System;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// The firmware upgrade wizard of any device behind <see cref="IFwUpgradeServiceInterface"/>:
    /// a start page naming the device's and the new firmware version, then a status page that
    /// runs the upgrade and shows its progress. Shown with GenericWizard.ShowDialog; CleanUp
    /// after the dialog closes.
    /// </summary>
    public class FwUpgradeCommonWizard : IFwUpgrade
    {
        private readonly IFwUpgradeServiceInterface service;
        private readonly string deviceName;
        private readonly bool inputsAllowed;
        private readonly BriteMex.Utility.ControlCollection controls = new BriteMex.Utility.ControlCollection();
        private StatusPage statusPage;

        /// <param name="inputsAllowed">The user may go back from the status page when no upgrade runs.</param>
        public FwUpgradeCommonWizard(IFwUpgradeServiceInterface service, NewFWAvailableCommonEventArgs newFwArgs, string deviceName, bool inputsAllowed)
        {
            this.service = service;
            NewFwArgs = newFwArgs;
            this.deviceName = deviceName;
            this.inputsAllowed = inputsAllowed;
        }

        public NewFWAvailableCommonEventArgs NewFwArgs { get; private set; }

        public string DeviceStatus { get; set; }

        public UpgradeStatus Upgraded { get; set; }

        public bool BatteryLow
        {
            get { return service.IsBatteryLow(); }
        }

        public event EventHandler DeviceDisconnected;

        /// <summary>
        /// Page 0 asks to upgrade, page 1 runs it. No caller asks for configuration pages
        /// (configurationWiz); <paramref name="info"/>, when given, is shown on the start page.
        /// </summary>
        public BriteMex.Utility.ControlCollection GetWizardPages(bool configurationWiz, string helpNamespace, string helpKeyword, string info)
        {
            controls.Clear();
            string text = string.Format("New firmware {0} is available for {1} (installed: {2}).", NewFwArgs.NewVersion, deviceName, NewFwArgs.CurrentVersion);
            if (!string.IsNullOrEmpty(NewFwArgs.MinimumVersion))
                text += Environment.NewLine + string.Format("{0} needs at least firmware {1}.", deviceName, NewFwArgs.MinimumVersion);
            if (!string.IsNullOrEmpty(info))
                text += Environment.NewLine + info;
            text += Environment.NewLine + Environment.NewLine + "Press Next to upgrade now, Cancel to keep the present firmware.";
            controls.Add(new TextPage(text, helpNamespace, helpKeyword));
            controls.Add(statusPage = new StatusPage(this, helpNamespace, helpKeyword));
            return controls;
        }

        /// <summary>Starts the upgrade; progress goes to the status page.</summary>
        public void UpgradeFirmware()
        {
            service.UpgradeFirmwareProgressSync += Service_UpgradeFirmwareProgressSync;
            service.LocalOnDisconnectSync += Service_LocalOnDisconnectSync;
            service.DeviceBatteryLowSync += Service_DeviceBatteryLowSync;
            try
            {
                Upgraded = UpgradeStatus.Upgrading;
                service.UpgradeFirmware();
            }
            catch (Exception e)
            {
                Upgraded = UpgradeStatus.Error;
                RemoveEventListeners();
                statusPage.SetProgress(1, 1, e.Message);
            }
        }

        public void CleanUp()
        {
            RemoveEventListeners();
        }

        private void RemoveEventListeners()
        {
            service.UpgradeFirmwareProgressSync -= Service_UpgradeFirmwareProgressSync;
            service.LocalOnDisconnectSync -= Service_LocalOnDisconnectSync;
            service.DeviceBatteryLowSync -= Service_DeviceBatteryLowSync;
        }

        private void Service_UpgradeFirmwareProgressSync(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            if (e.Step >= e.TotalSteps)
            {
                Upgraded = UpgradeStatus.Success;
                RemoveEventListeners();
            }
            statusPage.SetProgress(e.TotalSteps, e.Step, e.Description);
        }

        /// <summary>The device restarts during an upgrade: only a disconnect outside one ends the wizard's work.</summary>
        private void Service_LocalOnDisconnectSync(object sender, EventArgs e)
        {
            if (Upgraded == UpgradeStatus.Upgrading)
                return;
            RemoveEventListeners();
            if (DeviceDisconnected != null)
                DeviceDisconnected(this, EventArgs.Empty);
        }

        private void Service_DeviceBatteryLowSync(object sender, EventArgs e)
        {
            DeviceStatus = string.Format("The battery of {0} is low.", deviceName);
        }

        private class TextPage : WizardBase
        {
            public TextPage(string text, string helpNamespace, string helpKeyword)
            {
                Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(12) });
                SetHelp(Controls, helpNamespace, helpKeyword);
            }

            public override bool PreviousEnabled
            {
                get { return false; }
            }
        }

        private class StatusPage : WizardBase
        {
            private readonly FwUpgradeCommonWizard wizard;
            private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
            private readonly Label status = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };

            public StatusPage(FwUpgradeCommonWizard wizard, string helpNamespace, string helpKeyword)
            {
                this.wizard = wizard;
                Controls.Add(status);
                Controls.Add(progress);
                SetHelp(Controls, helpNamespace, helpKeyword);
            }

            public override void Activate()
            {
                if (wizard.Upgraded != UpgradeStatus.Upgrading && wizard.Upgraded != UpgradeStatus.Success)
                    wizard.UpgradeFirmware();
                OnBtnEnableChanged();
            }

            public void SetProgress(int totalSteps, int step, string description)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() => SetProgress(totalSteps, step, description)));
                    return;
                }
                progress.Maximum = Math.Max(1, totalSteps);
                progress.Value = Math.Max(0, Math.Min(step, progress.Maximum));
                status.Text = description;
                OnBtnEnableChanged();
            }

            private bool Done
            {
                get { return wizard.Upgraded == UpgradeStatus.Success || wizard.Upgraded == UpgradeStatus.Error; }
            }

            public override bool PreviousEnabled
            {
                get { return wizard.inputsAllowed && wizard.Upgraded != UpgradeStatus.Upgrading; }
            }

            public override bool FinishEnabled
            {
                get { return Done; }
            }

            public override void Cancel()
            {
                wizard.RemoveEventListeners();
            }
        }
    }
}
