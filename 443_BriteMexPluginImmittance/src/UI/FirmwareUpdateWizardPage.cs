namespace BriteMex.Plugin.Immittance.UI
{
    using System;
    using System.Windows.Forms;

    using BriteMex.Plugin.Immittance.Data.DeviceTypes;
    using BriteMex.Plugin.Immittance.ImmittanceSettings;

    /// <summary>
    /// Wizard page of the firmware update: shows the selected device and its kernel version.
    /// </summary>
    public class FirmwareUpdateWizardPage : WizardPageBase
    {
        private readonly Label deviceLabel = new Label();

        public FirmwareUpdateWizardPage(string helpNamespace, string helpKeyword, ConfigurationSettings settings)
            : base(helpNamespace, helpKeyword)
        {
            this.deviceLabel.SetBounds(10, 10, 340, 40);
            DeviceInfo device = settings.DeviceConfiguration.SelectedDevice;
            if (device != null)
            {
                this.deviceLabel.Text = device.Name + " (" + device.ComPort + "), " + device.KernelVersion;
            }
            this.Controls.Add(this.deviceLabel);
        }
    }
}
