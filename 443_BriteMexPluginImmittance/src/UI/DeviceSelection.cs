namespace BriteMex.Plugin.Immittance.UI
{
    using System;
    using System.Windows.Forms;

    using BriteMex.Plugin.Immittance.Data.DeviceControl;
    using BriteMex.Plugin.Immittance.Data.DeviceTypes;
    using BriteMex.Plugin.Immittance.ImmittanceSettings;

    /// <summary>
    /// Wizard page of the device selection: lists the known devices (the demo device among them); Select
    /// makes the chosen one the selected device through the device controller, Disconnect asks the plug-in
    /// to drop the connection. OnDetach tells the plug-in the page is done with its handlers.
    /// </summary>
    public class DeviceSelection : WizardPageBase
    {
        private readonly DeviceController controller;
        private readonly ListBox deviceList = new ListBox();
        private readonly Button selectButton = new Button();
        private readonly Button disconnectButton = new Button();

        public event EventHandler OnRequestDisconnect;
        public event EventHandler OnDetach;
        public event EventHandler<EventArgs<ContainerControl>> TestBtConnection;

        public DeviceSelection(DeviceController controller, ConfigurationSettings settings, string helpNamespace, string helpKeyword)
            : base(helpNamespace, helpKeyword)
        {
            this.controller = controller;
            this.deviceList.SetBounds(10, 10, 240, 200);
            this.deviceList.DisplayMember = "Name";
            this.selectButton.SetBounds(260, 10, 90, 25);
            this.selectButton.Text = "Select";
            this.disconnectButton.SetBounds(260, 45, 90, 25);
            this.disconnectButton.Text = "Disconnect";
            this.selectButton.Click += new EventHandler(this.SelectButton_Click);
            this.disconnectButton.Click += new EventHandler(this.DisconnectButton_Click);
            this.Controls.AddRange(new Control[] { this.deviceList, this.selectButton, this.disconnectButton });

            foreach (DeviceInfo device in settings.DeviceConfiguration.KnownDevices)
            {
                this.deviceList.Items.Add(device);
            }
            this.deviceList.SelectedItem = settings.DeviceConfiguration.SelectedDevice;
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            DeviceInfo device = this.deviceList.SelectedItem as DeviceInfo;
            if (device == null)
            {
                return;
            }
            this.controller.Select(device);
        }

        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            if (this.OnRequestDisconnect != null)
            {
                this.OnRequestDisconnect(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.OnDetach != null)
            {
                this.OnDetach(this, EventArgs.Empty);
            }
            base.Dispose(disposing);
        }
    }
}
